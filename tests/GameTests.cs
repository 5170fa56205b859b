/*
 * Each test plays the game through the text commands of Game.Run (tap, wait, drag, slider, piece,
 * "click Class.Method arg" and others) and searches the returned status text or reads scene
 * objects. The helpers below start from wiped saved values, open a round, tap in rhythm, read
 * private fields by reflection and capture console output. PlayerPrefs lives in a file, and
 * Wall.canMove, Console.Out and the UI culture are shared too, which is why parallel runs are
 * turned off for the assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using ChartboostSDK;
using FB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What a player does, each through the scene that the start program builds.
public class GameTests {
	/// <summary>
	/// Deletes the saved values file so no earlier test's sliders, scores or unlocks carry over;
	/// Wall.canMove is static and outlives the previous Game, so it is set back to false before the
	/// new scene is built.
	/// </summary>
	internal static Game Start() {
		PlayerPrefs.DeleteAll();
		Wall.canMove = false;
		return new Game();
	}

	/// <summary>
	/// Reads a private instance field by name; a wrong name makes GetField return null, so the call
	/// fails with a NullReferenceException rather than returning null.
	/// </summary>
	internal static object Get(object target, string field) {
		return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>
	/// Waits a second on the menu, selects the item by its number, starts the round and returns the
	/// Toy found in the scene.
	/// </summary>
	internal static Toy StartRound(Game game, int item) {
		game.Run("wait 1");
		game.Run("click GameManager.SetActiveObject " + item);
		game.Run("click GameManager.InitGame");
		return UnityEngine.Object.FindObjectOfType<Toy>();
	}

	/// <summary>
	/// Returns the text of the last tap, not of the half-second wait after it; three taps take 1.5
	/// seconds of game time.
	/// </summary>
	internal static string Taps(Game game, int count) {
		string screen = "";
		for (int i = 0; i < count; i++) {
			screen = game.Run("tap");
			game.Run("wait 0.5");
		}
		return screen;
	}

	/// <summary>
	/// Debug.Log and Application.OpenURL only print here, so swapping Console.Out captures them;
	/// finally restores the console even when the action throws.
	/// </summary>
	internal static string Output(Action action) {
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	[Fact]
	public void StartOpensMenuWithSavedSliders() {
		var screen = Start().Status();
		Assert.Contains("[menu] item=2 frame=selectedItem start=shown buy=hidden", screen);
		Assert.Contains("speed=50 time=1:10 clock= score=0 best=0", screen);
		Assert.True(GameObject.Find("Tutorial").activeSelf);
		// A second Game is built without wiping the saved values, and a third one still shows 70,
		// which shows the slider is kept in PlayerPrefs.
		Assert.Contains("speed=70", new Game().Run("slider StartSpeedSlider 70"));
		Assert.Contains("speed=70 time=1:10", new Game().Status());
	}

	[Fact]
	public void ArrowsAndTapsChooseToy() {
		var game = Start();
		// Going back from item 0 wraps to item 11, which is locked, so Start is hidden and Buy
		// shown.
		Assert.Contains("item=11 frame=selectedLockedFrameRoyal start=hidden buy=shown", game.Run("click GameManager.SetActiveObject 0") + game.Run("click GameManager.PreviousItem"));
		Assert.Contains("item=15 frame=selectedItem start=shown buy=hidden", game.Run("click GameManager.SetActiveObject 15"));
		// The arrows do not follow item numbers: from 15 the next item is 4.
		Assert.Contains("item=4 ", game.Run("click GameManager.NextItem"));
		Assert.Equal("unselectedLockedFrameRoyal", game.gm.gameToysMenuImages[10].transform.FindChild("Border").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void DraggedListSnapsToNearestItemAndWraps() {
		var game = Start();
		game.Run("wait 1");
		// Right after the drag the status still reads the old item; it reads 5 only once the list
		// has settled two seconds later.
		Assert.Contains("item=2 ", game.Run("drag 1000"));
		Assert.Contains("item=5 ", game.Run("wait 2"));
		game.Run("drag 3100");
		Assert.Contains("item=12 ", game.Run("wait 2"));
		game.Run("drag -2900");
		Assert.Contains("item=3 ", game.Run("wait 2"));
	}

	[Fact]
	public void SlidersSetSpeedAndTimeAndAreSaved() {
		var game = Start();
		Assert.Contains("speed=80 time=2:10", game.Run("slider StartSpeedSlider 80") + game.Run("slider GameTimeSlider 130"));
		// 59.9 seconds shows as 0:59, so seconds are cut off rather than rounded, while the saved
		// value keeps 59.9.
		Assert.Contains("time=0:59", game.Run("slider GameTimeSlider 59.9"));
		Assert.Equal(59.9f, PlayerPrefs.GetFloat("TimeBar"));
		// 5430 seconds is 90 minutes, shown as hours and minutes.
		Assert.Equal("1h 30min", GameManager.GetTimeStringWithHours(5430));
		game.Run("click GameManager.BarsTest");
		Assert.InRange(PlayerPrefs.GetFloat("SpeedBar"), 10, 89);
		Assert.InRange(PlayerPrefs.GetFloat("TimeBar"), 20, 119);
	}

	[Fact]
	public void RoundScoresPiecesAndEndsOnTheClock() {
		var game = Start();
		game.Run("slider GameTimeSlider 20");
		var toy = StartRound(game, 2);
		Assert.InRange(((Vector2)toy.transform.position).magnitude, 0, 0.5f);
		Assert.Contains("[round]", game.Run("wait 1"));
		Assert.Equal(0, game.music.volume);
		Assert.Contains("clock= ", game.Status());
		Assert.Contains("pieces=3", Taps(game, 3));
		Assert.Contains("clock=0:18", game.Status());
		// Each piece is worth 250, so three pieces make 750.
		Assert.Contains("score=250 best=250", game.Run("piece"));
		Assert.Equal("setPoints", game.gm.HUDgo.GetComponent<Animation>().clip);
		game.Run("piece");
		Assert.Contains("score=750 best=750 end-panel=hidden pieces=0", game.Run("piece"));
		// The ticking sound is still silent 9 seconds later and can be heard after 4 more; 4.5
		// seconds after that, the end sound plays and the ticking stops.
		game.Run("wait 9");
		Assert.Equal(0, game.gm.clockTicToc.volume);
		game.Run("wait 4");
		Assert.True(game.gm.clockTicToc.volume > 0);
		game.Run("wait 4.5");
		Assert.True(GameObject.Find("EndOfTime").GetComponent<AudioSource>().isPlaying);
		Assert.False(game.gm.clockTicToc.isPlaying);
		Assert.Contains("end-panel=shown pieces=0", game.Run("wait 2"));
		Assert.Null(UnityEngine.Object.FindObjectOfType<Toy>());
		// The total time played grows by the round's 20 seconds.
		Assert.Equal(20, PlayerPrefs.GetFloat("TotalTime"));
		Assert.Contains("music=1.00", game.Run("wait 1"));
	}

	[Fact]
	public void RecordAnimationOnlyBeatsAnEarlierBestScore() {
		PlayerPrefs.DeleteAll();
		// A best score of 100 is saved first; in the round test above, the best starts at 0 and
		// beating it plays setPoints, not newRecord.
		PlayerPrefs.SetInt("BestScore", 100);
		var game = new Game();
		StartRound(game, 3);
		Taps(game, 3);
		Assert.Contains("score=250 best=250", game.Run("piece"));
		Assert.Equal("newRecord", game.gm.HUDgo.GetComponent<Animation>().clip);
	}

	[Fact]
	public void BackToMenuRefreshesItemsAndOffersAd() {
		var game = Start();
		// The unlock is saved behind the game's back; returning to the menu re-reads it, so menu
		// image 10 turns unlocked.
		PlayerPrefs.SetInt(Game.UnlockId, 1);
		Assert.Contains("[menu]", game.Run("click GameManager.RestartGameMenu"));
		Assert.True(game.gm.gameToysMenuImages[10].GetComponent<Item>().isUnlocked);
		Assert.True((bool)Get(AdsManager.instance, "isLockedAd"));
	}

	[Fact]
	public void WallsStandOffScreenAndMoveOutExceptInBallringRound() {
		var game = Start();
		Assert.Equal(-9.39f, game.leftWall.position.x, 2);
		Assert.Equal(9.39f, game.rightWall.position.x, 2);
		StartRound(game, 1);
		game.Run("wait 5");
		Assert.Equal(-14.39f, game.leftWall.position.x, 2);
		Assert.Equal(14.39f, game.rightWall.position.x, 2);
		game = Start();
		StartRound(game, 0);
		game.Run("wait 5");
		Assert.Equal(9.39f, game.rightWall.position.x, 2);
	}

	[Fact]
	public void AdsTakeTurnsLockAndMuteMusic() {
		var game = Start();
		var ads = AdsManager.instance;
		// adCount is private; setting it to 4 makes the first ShowAd show one.
		typeof(AdsManager).GetField("adCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads, 4);
		Assert.Contains("appnext: a popup shows", Output(() => game.Run("click AdsManager.ShowAd")));
		Assert.True((bool)Get(ads, "isLockedAd"));
		// While the lock holds, ShowAd prints nothing, yet adCount still drops to 3.
		Assert.Equal("", Output(() => game.Run("click AdsManager.ShowAd")));
		Assert.Equal(3, Get(ads, "adCount"));
		game.Run("wait 15");
		// After 15 seconds the lock has lifted; the ad mutes the music until it is closed.
		Assert.Contains("music=0.00", game.Run("click AdsManager.ShowAd"));
		Assert.Contains("music=1.00", game.Run("closead"));
		game.Run("wait 15");
		Assert.Contains("appnext", Output(() => game.Run("click AdsManager.ShowAd")));
		game.Run("wait 15");
		Assert.Contains("an interstitial is on screen", Output(() => game.Run("click AdsManager.ShowAd")));
		game.Run("closead");
		game.Run("wait 15");
		Assert.Contains("a rewarded video is on screen", Output(() => game.Run("click AdsManager.ShowAd")));
		// After the rewarded video, adCount is back in the range 3 to 5.
		Assert.InRange((int)Get(ads, "adCount"), 3, 5);
		Assert.Contains("didCompleteRewardedVideo", Output(() => game.Run("closead")));
		Assert.Equal(1, game.music.volume);
		game.Run("wait 15");
		// Pausing clears the ad lock and resuming sets it again.
		game.Run("pause");
		Assert.False((bool)Get(ads, "isLockedAd"));
		game.Run("resume");
		Assert.True((bool)Get(ads, "isLockedAd"));
	}

	[Fact]
	public void PurchasesComeBackUnpaidUnlessTheBillingServicePays() {
		var game = Start();
		game.Run("click GameManager.SetActiveObject 8");
		// Without a paid purchase, both buys come back unpaid: Buy stays shown, nothing is saved
		// and no transaction is left open.
		Assert.Contains("start=hidden buy=shown no-ads-button=shown", game.Run("click GameManager.BuyItem") + game.Run("click AdsManager.BuyNoAds"));
		Assert.False(PlayerPrefs.HasKey(Game.UnlockId));
		Assert.False(game.gm.transactionStarted);
		// Only the next purchase is paid, so this is called again before buying no-ads.
		Unibiller.PayNextPurchaseForTest();
		Assert.Contains("start=shown buy=hidden", game.Run("click GameManager.BuyItem"));
		Assert.True(game.gm.gameToysMenuImages[11].GetComponent<Item>().isUnlocked);
		Unibiller.PayNextPurchaseForTest();
		Assert.Contains("no-ads-button=hidden", game.Run("click AdsManager.BuyNoAds"));
		// Once no-ads is bought, showing an ad no longer sets the lock.
		game.Run("click AdsManager.ShowAd");
		Assert.False((bool)Get(AdsManager.instance, "isLockedAd"));
	}

	[Fact]
	public void DeviceLanguagePicksGameLanguageElseEnglish() {
		// CurrentUICulture is changed for this thread, so it is restored in finally, even on a
		// failed assert, for the tests run after this one.
		var culture = CultureInfo.CurrentUICulture;
		try {
			CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
			Assert.Contains("language=zh-CN", Start().Status());
			// Finnish is a device language the game does not offer, so it falls back to English.
			CultureInfo.CurrentUICulture = new CultureInfo("fi-FI");
			var game = Start();
			Assert.Contains("language=en", game.Status());
			Assert.Contains("language-buttons=shown", game.Run("click LanguageTestMode.TurnOnOff"));
			// Turning test mode off hides the buttons and blanks the text before Polish is chosen.
			Assert.Contains("language-buttons=hidden text=\"\" language=pl", game.Run("click LanguageTestMode.TurnOnOff") + game.Run("click LanguageTestMode.ChangeLanguage pl"));
		}
		finally {
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void ArabicTextIsShapedInDisplayOrder() {
		var game = Start();
		Assert.Contains("text=\"123 \uFE8E\uFE92\uFEA3\uFEAE\uFEE3\"", game.Run("click FixText.FixArText \u0645\u0631\u062D\u0628\u0627 123"));
		Assert.Contains("text=\"\uFEF2\uFEE0\uFECB \uFE80\"", game.Run("click FixText.FixArText \u0621 \u0639\u0644\u064A"));
		// Latin text with digits passes through unchanged.
		Assert.Contains("text=\"Hello 12\"", game.Run("click FixText.FixArText Hello 12"));
	}

	[Fact]
	public void FoundationScreenOpensClosesAndLinks() {
		var game = Start();
		Assert.Contains("foundation=shown", game.Run("click FoundationScreen.StartAnim"));
		Assert.Contains("ShowFoundation", GameObject.Find("FoundationScreen").GetComponent<Animation>().clip);
		var urls = Output(() => { game.Run("click FoundationScreen.OpenPaypal"); game.Run("click FoundationScreen.OpenEngPage"); game.Run("click FoundationScreen.OpenPlPage"); });
		Assert.Contains("Opening URL: https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=help@kitty-shelter.example&lc=PL&item_name=Pomoc%20dla%20kotow&currency_code=PLN", urls);
		Assert.Contains("Opening URL: http://en.kitty-shelter.example", urls);
		Assert.Contains("Opening URL: http://www.kitty-shelter.example", urls);
		// Half a second after Close, the screen still shows; it is hidden one second later.
		Assert.Contains("foundation=shown", game.Run("click FoundationScreen.Close") + game.Run("wait 0.5"));
		Assert.Contains("foundation=hidden", game.Run("wait 1"));
	}

	[Fact]
	public void FacebookLoaderHandsOnItsIOSComponent() {
		var game = Start();
		Assert.Contains("Facebook SDK implementation: IOSFacebook", Output(() => game.Run("facebook")));
		// The loader puts the IOSFacebook component on the plugin object, hands it on as the SDK's
		// implementation and removes its own loader component.
		Assert.Same(GameObject.Find("UnityFacebookSDKPlugin").GetComponent<IOSFacebook>(), FacebookSdk.Implementation);
		Assert.Null(GameObject.Find("FacebookLoader").GetComponent<Facebook.IOSFacebookLoader>());
	}
}
