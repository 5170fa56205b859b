// The game's start: does the engine's part with the engine stand-in. It builds the scene in code
// (art is blank placeholders), runs its frames and reads commands, one a line, that stand for the
// player's presses, drags and touches; after each it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ChartboostSDK;
using FB;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in code, keeps handles on the objects it reports, and turns each command
/// line into direct calls, a queued touch or extra frames before reading the screen back in Status.
/// </summary>
public class Game {
	/// <summary>
	/// Locked menu items get this id as their itemName; unlocked ones get an empty name (see
	/// MakeItem).
	/// </summary>
	public const string UnlockId = "com.tellazo.kitty.champion.unlock";
	/// <summary>
	/// Returned instead of a status line for an unknown command, or for one whose arguments fail to
	/// parse or find their target.
	/// </summary>
	const string Help = "commands: click Component.Method [argument] | slider NAME VALUE | drag X | tap | piece | wait SECONDS | pause | resume | closead | facebook";

	public GameManager gm;
	public AudioSource music;
	public Transform leftWall, rightWall;
	/// <summary>
	/// Holds scripts added through Add, keyed by their class's short name; the click command and
	/// Status look them up here, so only these scripts can be clicked.
	/// </summary>
	readonly Dictionary<string, Component> scripts = new Dictionary<string, Component>();
	readonly GameObject root;
	readonly GameObject facebook;
	readonly ScrollRect scroll;
	readonly Text arabicText;

	public Game() {
		EngineStandIn.Reset();
		Chartboost.Reset();
		root = new GameObject("Scene");
		// The root stays inactive while building, so AddComponent wakes no script, and fields such
		// as bgMusic, isRight and buttonsHolder are set before any Awake; activating the root
		// later wakes the scripts of every object that is active in itself, in the order they were
		// added.
		root.SetActive(false);
		// Touch turns world positions into screen points through Camera.main.
		Make("Main Camera").AddComponent<Camera>();
		var managers = Make("GameManager");
		gm = Add<GameManager>(managers);
		var ads = Add<AdsManager>(managers);
		var sound = Add<SoundManager>(managers);
		Add<Localization>(managers);
		Add<HUD>(managers);
		Add<MainMenu>(managers);
		// One AudioSource serves as SoundManager's bgMusic, as AdsManager's only entry in
		// bgMusics, and as the music volume that Status prints.
		music = sound.bgMusic = Make("Music").AddComponent<AudioSource>();
		music.Play();
		ads.bgMusics = new[] { music };
		sound.endOfTime = Make("EndOfTime").AddComponent<AudioSource>();
		ads.noAdsButton = Make("NoAdsButton");

		var menu = gm.mainMenuPanel = Make("MainMenuPanel");
		// Starts inactive, like Tutorial, FoundationScreen and LanguageButtons, so activating the
		// root skips it and its children.
		gm.endGamePanel = Make("EndGamePanel", null, false);
		gm.speedValueText = MakeText("SpeedValue", menu);
		gm.timeValueText = MakeText("TimeValue", menu);
		gm.bestScoreText = MakeText("BestScore", menu);
		// The slider command finds these by name, but GameObject.Find sees only objects active in
		// the hierarchy, so while the menu panel is hidden the lookup gives null and the command
		// answers with the help.
		Make("StartSpeedSlider", menu).AddComponent<Slider>().onValueChanged.AddListener(gm.AdjustSpeed);
		Make("GameTimeSlider", menu).AddComponent<Slider>().onValueChanged.AddListener(gm.AdjustTime);
		gm.startButton = Make("StartButton", menu);
		gm.buyButton = Make("BuyButton", menu);
		gm.localizationButton = Make("LocalizationButton", menu);
		gm.tutorial = Make("Tutorial", menu, false);
		gm.HUDgo = Make("HUD");
		gm.HUDgo.AddComponent<Animation>();
		gm.timeRemain = MakeText("TimeRemain", gm.HUDgo);
		gm.scoreText = MakeText("Score", gm.HUDgo);
		gm.tapOnToyText = MakeText("TapOnToy", gm.HUDgo).gameObject;
		gm.clockPointer = (RectTransform)Make("ClockPointer", gm.HUDgo).transform;
		gm.clockTicToc = Make("ClockTicToc", gm.HUDgo).AddComponent<AudioSource>();
		// Every public Sprite field of GameManager gets a blank sprite named after the field, so
		// the frame value in Status names whichever field sits on the selected item's border.
		foreach (var field in typeof(GameManager).GetFields().Where(f => f.FieldType == typeof(Sprite)))
			field.SetValue(gm, new Sprite { name = field.Name });
		gm.smallToy = Prefab("SmallToy");
		// Builds nine separate MiniFish prefabs, one per index, rather than one shared prefab.
		gm.miniFishToys = Enumerable.Range(0, 9).Select(i => Prefab("MiniFish")).ToList();

		// The item list: entries 12 to 15 repeat 0 to 3; 8 to 11 are locked, 10 and 11 royal (tier 8).
		var view = Make("ScrollView", menu);
		// Kept for the drag command, which passes it to AdjustScrollRect.
		scroll = view.AddComponent<ScrollRect>();
		gm.scrollRect = Make("Content", view);
		gm.scrollRect.AddComponent<InfinityScrollRect>();
		// Sets the content's starting x; each drag command replaces it.
		gm.scrollRect.transform.localPosition = new Vector3(2321, 0, 0);
		Func<GameObject>[] toys = { ToyPrefab<Ballring>, ToyPrefab<Basketball>, ToyPrefab<Beachball>, ToyPrefab<Bird>, ToyPrefab<Button>, ToyPrefab<Fish>,
			ToyPrefab<Laser>, ToyPrefab<Beachball>, ToyPrefab<Basketball>, ToyPrefab<Bird>, ToyPrefab<Fish>, ToyPrefab<Laser> };
		for (int i = 0; i < 16; i++) {
			// Both lists are filled side by side, so index i means the same entry in each; for
			// example, i = 14 gives 14 % 12 = 2, so tier 1, unlocked, and a fresh Beachball
			// prefab.
			gm.gameToysMenuImages.Add(MakeItem("Item" + i, gm.scrollRect, i % 12 >= 10 ? 8 : 1, i % 12 >= 8));
			gm.gameToysPrefabs.Add(toys[i % 12]());
		}
		// These two items sit beside the scroll view and are always tier 1 and unlocked.
		gm.leftItem = MakeItem("LeftItem", menu, 1, false);
		gm.rightItem = MakeItem("RightItem", menu, 1, false);

		leftWall = Make("LeftWall").transform;
		leftWall.gameObject.AddComponent<HorizontalWall>();
		rightWall = Make("RightWall").transform;
		// Status prints this wall's x as the walls value.
		rightWall.gameObject.AddComponent<HorizontalWall>().isRight = true;
		Make("Ceiling").transform.position = new Vector3(0, 5.5f);
		Make("Floor").transform.position = new Vector3(0, -5.5f);

		// Starts inactive, so its FoundationScreen script sleeps until a click on it activates the
		// object (see Do).
		var foundation = Make("FoundationScreen", null, false);
		foundation.AddComponent<Animation>();
		foundation.AddComponent<Image>();
		Add<FoundationScreen>(foundation);
		var languageTest = Make("LanguageTestMode");
		Add<LanguageTestMode>(languageTest).buttonsHolder = Make("LanguageButtons", languageTest, false);
		// Status prints this text in quotes.
		arabicText = MakeText("ArabicText");
		Add<FixText>(arabicText.gameObject);
		// The facebook command adds a loader to this object.
		facebook = Make("FacebookLoader");

		root.SetActive(true);
		// One frame runs Start on the woken scripts before Main prints the first status.
		EngineStandIn.Frame();
	}

	/// <summary>
	/// Parents to the root when no parent is given, and sets the active flag after parenting, so an
	/// object made inactive is skipped when its parent is enabled.
	/// </summary>
	GameObject Make(string name, GameObject parent = null, bool active = true) {
		var go = new GameObject(name);
		go.transform.parent = (parent ?? root).transform;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Registers the script under its class name; a second script of the same class would replace
	/// the first entry.
	/// </summary>
	T Add<T>(GameObject go) where T : MonoBehaviour, new() {
		var script = go.AddComponent<T>();
		scripts[typeof(T).Name] = script;
		return script;
	}

	Text MakeText(string name, GameObject parent = null) { return Make(name, parent).AddComponent<Text>(); }

	/// <summary>
	/// The prefab flag keeps the piece out of the scene, so only copies made by Instantiate are
	/// live; the piece command and the pieces count in Status search for the smallToy tag.
	/// </summary>
	static GameObject Prefab(string name) {
		var piece = new GameObject(name, true) { tag = "smallToy" };
		piece.AddComponent<Collider2D>().radius = 0.5f;
		piece.AddComponent<SpriteRenderer>();
		return piece;
	}

	/// <summary>
	/// Adds the components Toy uses: a body for its pushes, a collider for the tap raycast, a
	/// renderer and collider that DisappearToy switches off, and an AudioSource for the push sound;
	/// the sprite takes the toy type's name.
	/// </summary>
	static GameObject ToyPrefab<T>() where T : Toy, new() {
		var toy = new GameObject(typeof(T).Name, true);
		toy.AddComponent<Rigidbody2D>();
		toy.AddComponent<Collider2D>().radius = 1.5f;
		toy.AddComponent<SpriteRenderer>().sprite = new Sprite { name = typeof(T).Name };
		toy.AddComponent<AudioSource>();
		toy.AddComponent<Animation>();
		toy.AddComponent<Animator>();
		var script = toy.AddComponent<T>();
		if (script is Fish fish) fish.crackedFish = new Sprite { name = "CrackedFish" };
		return toy;
	}

	GameObject MakeItem(string name, GameObject parent, int tier, bool locked) {
		var go = Make(name, parent);
		var item = go.AddComponent<Item>();
		item.tier = tier;
		item.isUnlocked = !locked;
		item.itemName = locked ? UnlockId : "";
		item.lockedToy = new Sprite { name = "Locked" };
		item.unlockedToy = new Sprite { name = "Unlocked" };
		// Border is created before Lock; Status finds the selected item's Border by name and
		// prints its sprite, while childSprite points at the Lock object.
		MakeItemImage("Border", go);
		item.childSprite = MakeItemImage("Lock", go);
		return go;
	}

	GameObject MakeItemImage(string name, GameObject parent) {
		var go = Make(name, parent);
		go.AddComponent<Image>();
		return go;
	}

	/// <summary>
	/// Prints the opening status, then one answer for each input line until input ends.
	/// </summary>
	public static void Main() {
		var game = new Game();
		Console.WriteLine(game.Status());
		string line;
		while ((line = Console.ReadLine()) != null) Console.WriteLine(game.Run(line));
	}

	/// <summary>Carries out one command, runs a frame and returns the screen line (or the help).</summary>
	public string Run(string line) {
		try {
			// Splitting with a limit of three keeps the rest of the line as one argument, so
			// "click X.Y a b" passes "a b".
			if (!Do(line.Trim().Split(' ', 3))) return Help;
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException || e is InvalidCastException) {
			return Help;
		}
		// A frame runs after each command that succeeds, so queued touches and changed values
		// reach the scripts' Update before Status reads the screen.
		EngineStandIn.Frame();
		return Status();
	}

	bool Do(string[] words) {
		switch (words[0]) {
			case "click":
				var target = words.Length > 1 ? words[1].Split('.') : new string[0];
				// Requires exactly Component.Method, a registered script and a public method,
				// because GetMethod without binding flags finds only public members.
				if (target.Length != 2 || !scripts.TryGetValue(target[0], out var script) || script.GetType().GetMethod(target[1]) == null) return false;
				var method = script.GetType().GetMethod(target[1]);
				// The object is activated first, so a sleeping script such as FoundationScreen
				// gets Awake and OnEnable before the method runs.
				script.gameObject.SetActive(true);
				// Every parameter is converted from the same argument with the invariant culture;
				// with no argument, the empty string works for a string parameter but throws
				// FormatException for a numeric one, which gives the help.
				method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(words.Length > 2 ? words[2] : "", p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
				break;
			case "slider":
				GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "drag":
				// Sets the content's x as if the view had been dragged there, then lets
				// GameManager adjust the scroll.
				gm.scrollRect.transform.localPosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0);
				gm.AdjustScrollRect(scroll);
				break;
			case "tap":
				// Picks the first active Toy in scene order; a split toy keeps its object active,
				// so it can still be picked; when no toy is found, Touch only logs.
				Touch(UnityEngine.Object.FindObjectOfType<Toy>()?.gameObject);
				break;
			case "piece":
				Touch(GameObject.FindGameObjectsWithTag("smallToy").FirstOrDefault());
				break;
			case "wait":
				// Runs n - 1 frames, where n is seconds × targetFrameRate truncated, and Run adds
				// the last one; at 60 frames a second, "wait 2" runs 119 frames here plus 1; a
				// rate of zero runs only Run's frame.
				for (int i = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) * Application.targetFrameRate); i > 1; i--) EngineStandIn.Frame();
				break;
			case "pause":
			case "resume":
				// Sends OnApplicationPause with true for pause and false for resume to every
				// running script.
				EngineStandIn.Pause(words[0] == "pause");
				break;
			case "closead":
				// Fires the close events of the ad on screen; nothing happens when no ad is open.
				Chartboost.CloseAd();
				break;
			case "facebook":
				facebook.AddComponent<Facebook.IOSFacebookLoader>();
				// This extra frame lets the new loader's Start run before the implementation is
				// read; while none is set, the log shows an empty name.
				EngineStandIn.Frame();
				Debug.Log("Facebook SDK implementation: " + FacebookSdk.Implementation?.GetType().Name);
				break;
			default:
				return false;
		}
		return true;
	}

	void Touch(GameObject go) {
		// Queues a touch at the object's screen point, which the frame Run runs next hands to the
		// toys' Update.
		if (go == null) Debug.Log("nothing to touch");
		else Input.AddTouch(Camera.main.WorldToScreenPoint(go.transform.position));
	}

	/// <summary>
	/// Reads GameManager's private selectedItemId by reflection.
	/// </summary>
	public int SelectedItem { get { return (int)typeof(GameManager).GetField("selectedItemId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gm); } }

	/// <summary>
	/// The first field says menu while the main menu panel is active in itself and round otherwise;
	/// shown and hidden use activeInHierarchy, so a button under a hidden menu reads hidden; pieces
	/// counts live, active smallToy objects; walls gives only the right wall's x.
	/// </summary>
	public string Status() {
		var item = gm.gameToysMenuImages[SelectedItem];
		Func<GameObject, string> shown = go => go.activeInHierarchy ? "shown" : "hidden";
		return string.Format("[{0}] item={1} frame={2} start={3} buy={4} no-ads-button={5} speed={6} time={7} clock={8} score={9} best={10} " +
			"end-panel={11} pieces={12} foundation={13} language-buttons={14} text=\"{15}\" language={16} music={17:0.00} walls=±{18:0.00}",
			gm.mainMenuPanel.activeSelf ? "menu" : "round", SelectedItem, item.transform.FindChild("Border").GetComponent<Image>().sprite.name,
			shown(gm.startButton), shown(gm.buyButton), shown(((AdsManager)scripts["AdsManager"]).noAdsButton), gm.speedValueText.text,
			gm.timeValueText.text, gm.timeRemain.text, gm.scoreText.text, gm.bestScoreText.text, shown(gm.endGamePanel),
			GameObject.FindGameObjectsWithTag("smallToy").Length, shown(scripts["FoundationScreen"].gameObject),
			shown(((LanguageTestMode)scripts["LanguageTestMode"]).buttonsHolder), arabicText.text, LanguageManager.Instance.CurrentLanguageCode,
			music.volume, rightWall.position.x);
	}
}
