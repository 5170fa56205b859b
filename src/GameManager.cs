/*
 * Runs the toy selection menu and each timed round as a scene-wide singleton. Start seeds best
 * score, speed and round length in PlayerPrefs and highlights the default toy. SetActiveObject,
 * PreviousItem, NextItem and the scroll-snapping coroutine move the menu between the x positions
 * in itemPositionsArray. InitGame hides the panels and spawns the chosen toy prefab. StartGame
 * begins the countdown that Update runs down until StopGame clears the toys and shows the end
 * panel. FixedUpdate turns touches on small toys into their removal plus messages to the spawned
 * toy, and SetScore adds speed-scaled points and tracks the stored best.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Analytics;
using SmartLocalization;

public class GameManager : MonoBehaviour {
	public const float TAP_COOLDOWN = 0.5f;					//Tap cooldown in seconds
	/// <summary>
	/// Multiplied by the truncated speed in SetScore, so at speed 50 each call adds 250 points.
	/// </summary>
	private const int BASIC_POINTS = 5;
	private const float TEXT_DISAPPEAR_TIME = 1f;

	/// <summary>
	/// Assigned in Awake; other components such as InfinityScrollRect reach the manager through it.
	/// </summary>
	public static GameManager instance;

	//Toys prefabs
	public List<GameObject> gameToysMenuImages = new List<GameObject> ();			//Toy images for the game menu
	/// <summary>
	/// Indexed by selectedItemId in InitGame, so its order must match gameToysMenuImages.
	/// </summary>
	public List<GameObject> gameToysPrefabs = new List<GameObject> ();				
	/// <summary>
	/// Each entry is spawned at the current toy's position by InstantiateFishSmallToys.
	/// </summary>
	public List<GameObject> miniFishToys;

	//Panels
	public GameObject mainMenuPanel;
	public GameObject endGamePanel;
	
	//UI element
	public Text timeRemain;						//Time remained before game over
	public Text speedValueText;					//Speed of the bar text
	public Text timeValueText;					//Time of the bar text
	/// <summary>
	/// Sprites for each menu item's "Border" image; the Royal variants are used for items of tier
	/// 8.
	/// </summary>
	public Sprite selectedItem;
	public Sprite unselectedItem;
	public Sprite selectedLockedFrame;
	public Sprite unselectedLockedFrame;
	public Sprite selectedItemRoyal;
	public Sprite unselectedItemRoyal;
	public Sprite selectedLockedFrameRoyal;
	public Sprite unselectedLockedFrameRoyal;
	public GameObject smallToy;					//Small toy, generates on top of the movable toy
	public Text scoreText;						//Current score text
	public Text bestScoreText;					//Best score text
	public GameObject tapOnToyText;
	public GameObject scrollRect;
	public GameObject HUDgo;

	//Buttons
	public GameObject startButton;
	public GameObject buyButton;
	public GameObject leftItem;
	public GameObject rightItem;
	public GameObject localizationButton;
	public float switchItemTime = 0.5f;

	//Clock
	public RectTransform clockPointer;
	public AudioSource clockTicToc;

	public GameObject tutorial;

	/// <summary>
	/// While true, InitGame does nothing, so no round can be prepared.
	/// </summary>
	public bool transactionStarted = false;

	private GameObject selectedToy;				//Current toy

	//Game data
	private bool gameStarted;
	/// <summary>
	/// Set by InitGame and cleared by StopGame, so a second InitGame call cannot spawn another toy
	/// mid-round.
	/// </summary>
	private bool gameReady;						//Flag, that indicates that game preparing for start
	/// <summary>
	/// Counts down from time; the round ends on the frame it drops below zero.
	/// </summary>
	private float timer;						//Current time of the game
	private int points;							//Current score
	/// <summary>
	/// Limits the "newRecord" animation to once per round.
	/// </summary>
	private bool isRecord;
	private bool endOfTimeplayed;                   //Flag that inicates, that end of time sound is already played
	private int lastTapFrame = -1;					//Frame whose touches were already handled

	/// <summary>
	/// When false, SetActiveObject ignores every selection request.
	/// </summary>
	public bool canClick = true;					//Flag, that indiacates that player can press on the toy icon

	/// <summary>
	/// Index into both toy lists; the menu opens on item 2 until the player picks another.
	/// </summary>
	private int selectedItemId = 2;
	/// <summary>
	/// Defaults only; Start replaces both with the persisted slider values.
	/// </summary>
	private float speed = 50f;
	private float time  = 70f;

	/// <summary>
	/// Local x of the scroll content that centres each menu item, by index, in descending order;
	/// InfinityScrollRect wraps at the first and last values.
	/// </summary>
	private int[] itemPositionsArray = new int[] {
		3090,2698,2321,1930,1535,1144,748,352,-40,-438,-831,-1227,-1615,-2021,-2423,-2819
	};
	
	/// <summary>
	/// vSync is turned off so the 30 fps target takes effect.
	/// </summary>
	private void Awake() {
		instance = this;
		Input.multiTouchEnabled = false;
		Application.targetFrameRate = 30;
		QualitySettings.vSyncCount = 0;
	}
	
	//Init menu
	private void Start () {
		tutorial.SetActive (true);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Seeding missing keys lets later Get calls and the TotalTime sum start from 0.
		if(!PlayerPrefs.HasKey("TotalTime")) {
			PlayerPrefs.SetFloat("TotalTime", 0);
		}
		if(!PlayerPrefs.HasKey("BestScore")) {
			PlayerPrefs.SetInt("BestScore", 0);
		}
		bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
		localizationButton.SetActive(false);
		scoreText.text = "0";
		DeactivateAllHightlights();
		// Also starts the slide to the default item's position and shows the Start or Buy button
		// for it.
		SetActiveObject(selectedItemId);
		AdjustSpeedBar();
		AdjustTimeBar();
	}

	/// <summary>
	/// Integer Random.Range excludes its maximum, so the sliders get 10–89 and 20–119.
	/// </summary>
	public void BarsTest() {
		GameObject.Find ("StartSpeedSlider").GetComponent<Slider> ().value = Random.Range (10, 90);
		GameObject.Find ("GameTimeSlider").GetComponent<Slider> ().value = Random.Range (20, 120);
	}

	//Init slider position
	private void AdjustSpeedBar() {
		// On first run the stored speed becomes 50, which is then shown on the slider and its
		// label.
		if(!PlayerPrefs.HasKey("SpeedBar")){
			PlayerPrefs.SetFloat("SpeedBar", 50);
		}
		speed = PlayerPrefs.GetFloat("SpeedBar");
		GameObject.Find("StartSpeedSlider").GetComponent<Slider>().value = speed;
		speedValueText.text = speed.ToString();
	}

	//Init slider position
	private void AdjustTimeBar() {
		if(!PlayerPrefs.HasKey("TimeBar")){
			PlayerPrefs.SetFloat("TimeBar", 70f);
		}
		time = PlayerPrefs.GetFloat("TimeBar");
		GameObject.Find("GameTimeSlider").GetComponent<Slider>().value = time;
		// For the default 70 seconds this shows "1:10".
		timeValueText.text = GetTimeString(time);
	}
	
	
	//Update
	private void Update () {
		if(gameStarted) {
			//getting current time
			timeRemain.text = GetTimeString(timer);
			// Dividing by the time scale undoes it, e.g. at 0.5 a 0.02 s delta counts as 0.04 s; a
			// zero scale falls back to 1 to avoid dividing by zero.
			float currentTimeScale = Time.timeScale != 0 ? Time.timeScale : 1f;
			timer -= Time.deltaTime/currentTimeScale;
			// 1 at the start of the round, 0 when time runs out; the clock hand turns from 360
			// down to 0 degrees.
			float percent = timer/time;
			
			//clock arrow pos
			float arrowRotation = percent*360f;

			// Equivalent to timer <= 8: during the last eight seconds the tick volume rises about
			// 0.25 per second, from the 0 set in StartGame.
			if((time - timer) >= time - 8f){
				clockTicToc.volume += Time.deltaTime / 8 * 2;
			}

			clockPointer.localRotation = Quaternion.Euler(0,0,arrowRotation);
			
			// At 1.5 seconds left the end sound plays once and the ticking is silenced.
			if(timer < 1.5f && !endOfTimeplayed){
				SoundManager.instance.PlayEndOfTime();
				endOfTimeplayed = true;
				clockTicToc.Stop();
				clockTicToc.volume = 0;
			}
			
			// The full configured round length, not the elapsed time, is added to the stored
			// total.
			if(timer < 0 ) {
				StopGame();
				float totalTime = PlayerPrefs.GetFloat("TotalTime");
				PlayerPrefs.SetFloat("TotalTime", totalTime + time);
			}
		}
	}
	
	//FIxed update
	private void FixedUpdate() {
		//Tap check
		int tapCount = Input.touchCount;
		// Fixed steps can run more than once a frame, so each frame's touches are handled once.
		if(tapCount > 0 && lastTapFrame != Time.frameCount) {
			lastTapFrame = Time.frameCount;
			for(int i = 0; i < tapCount; i++) {
				Touch touch = Input.GetTouch(i);
				// Only a touch's first frame counts, so a held finger cannot remove several toys.
				if(touch.phase == TouchPhase.Began) {
					//any tap is here
					RaycastHit2D hit;
					Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
					// A zero-direction ray returns whichever 2D collider contains the touched
					// point.
					hit = Physics2D.Raycast(new Vector2(mousePos.x, mousePos.y), Vector2.zero, Mathf.Infinity);
					if(hit) {
						if(hit.collider.tag == "smallToy") {
							//any tap is here on the small toy
							Handheld.Vibrate();
							Destroy(hit.collider.gameObject);
							// Both messages go to the spawned toy's components by method name.
							selectedToy.gameObject.SendMessage("PickupPiece");
							selectedToy.SendMessage("PlayToySound");
						}
					}
				}
			}
		}

	}
	
	//Init game
	public void InitGame() {
		// transactionStarted keeps a round from starting while a purchase is in progress.
		if(!gameReady && !transactionStarted) {
			Resources.UnloadUnusedAssets();
			StartCoroutine(SoundManager.instance.TurnOffMusic());
			gameReady = true;
			if(mainMenuPanel.activeSelf) {
				mainMenuPanel.SetActive(false);
			}
			if(endGamePanel.activeSelf) {
				endGamePanel.SetActive(false);
			}
			// The toy prefab always spawns at the world origin.
			selectedToy = Instantiate(gameToysPrefabs[selectedItemId], Vector3.zero, Quaternion.identity) as GameObject;
			Analytics.CustomEvent ("SelectedToy", new Dictionary<string, object> {
					{ "toy", gameToysPrefabs[selectedItemId].name }
				});

			timeRemain.text = string.Empty;
			isRecord = false;
			points = 0;
			scoreText.text = points.ToString();

			// Restores full opacity, which textFade lowered in the previous round.
			tapOnToyText.GetComponent<Text>().color = new Color32(189,32,80,255);
		}
	}
	
	private void StartGame() {
		if(!gameStarted) {
			// The countdown starts from the slider-chosen round length.
			timer = time;
			gameStarted = true;
			StartCoroutine(textFade(tapOnToyText));
			HUDgo.GetComponent<Animation>().Play("HUDanimON");
			clockTicToc.Play();
			// Starts silent so Update's final-seconds ramp fades the ticking in.
			clockTicToc.volume = 0;
			endOfTimeplayed = false;
		}
	}
	
	private IEnumerator textFade(GameObject textToFade) {
		// Alpha steps from 0.9 to 0 in tenths, one step per 0.1 s, so the text is gone after about
		// a second.
		var i = 9;
		while(i >= 0) { 
			Color myColor = textToFade.GetComponent<Text>().color;
			myColor.a = i / 10f;
			yield return new WaitForSeconds(0.1f);
			textToFade.GetComponent<Text>().color = myColor;
			i--;
		}	
	}
	
	private void StopGame() {
		gameStarted = false;
		gameReady = false;
		// Every object tagged "smallToy" is destroyed too, so no leftovers carry into the next
		// round.
		Destroy(selectedToy.gameObject);

		GameObject[] toys = GameObject.FindGameObjectsWithTag("smallToy");
		foreach(GameObject toy in toys) {
			Destroy(toy.gameObject);
		}

		HUDgo.GetComponent<Animation>().Play("HUDanimOFF");
		endGamePanel.SetActive(true);

		StartCoroutine(SoundManager.instance.TurnOnMusic());
	}
	
	
	public void RestartGameMenu() {
		// Shows an ad, then reopens the menu and rechecks which items are unlocked.
		AdsManager.instance.ShowAd();
		mainMenuPanel.SetActive(true);
		RefreshItems();
		endGamePanel.SetActive(false);
	}

	/// <summary>
	/// Persists the value at once, so the next Start restores it through AdjustSpeedBar.
	/// </summary>
	public void AdjustSpeed(float newSpeed) {
		speed = newSpeed;
		speedValueText.text = newSpeed.ToString();
		PlayerPrefs.SetFloat("SpeedBar", newSpeed);
	}

	public void AdjustTime(float newTime) {
		time = newTime;
		timeValueText.text = GetTimeString(newTime);
		PlayerPrefs.SetFloat("TimeBar", newTime);
	}

	public void SetActiveObject(int id) {
		if(canClick) {
			DeactivateAllHightlights();

			// Tier 8 items use the Royal frames; a locked tier 8 item instead gets the locked
			// Royal frame below.
			if(gameToysMenuImages[id].GetComponent<Item>().tier != 8) {
				gameToysMenuImages[id].transform.FindChild("Border").GetComponent<Image>().sprite = selectedItem;
			}
			else {
				gameToysMenuImages[id].transform.FindChild("Border").GetComponent<Image>().sprite = selectedItemRoyal;
			}

			// Locked items show the Buy button in place of Start.
			if(gameToysMenuImages[id].GetComponent<Item>().isUnlocked) {
				startButton.SetActive(true);
				buyButton.SetActive(false);
			}
			else {
				startButton.SetActive(false);
				buyButton.SetActive(true);
				if(gameToysMenuImages[id].GetComponent<Item>().tier == 8) {
					gameToysMenuImages[id].transform.FindChild("Border").GetComponent<Image>().sprite = selectedLockedFrameRoyal;
				}
			}

			Vector3 targetPos = new Vector3(itemPositionsArray[id], 0, 0);
			// Stops every coroutine this component runs, including textFade and music fades it
			// started, not only an earlier slide.
			StopAllCoroutines();
			StartCoroutine(SwitchItemAnimation(scrollRect.transform.localPosition, targetPos, switchItemTime));

			// Assigned only after the checks, so a call made while canClick is false leaves the
			// selection unchanged.
			selectedItemId = id;
		}
	}

	//Switch select item to a new
	//Has easing
	private IEnumerator SwitchItemAnimation(Vector3 from, Vector3 to, float timeOfAnimation) {
		float timeRemaining = timeOfAnimation;
		// The remaining share of time falls from 1 to 0; SmoothStep clamps it, so the last frame
		// lands exactly on the target even when timeRemaining goes negative.
		while (timeRemaining > 0) {
			timeRemaining -= Time.deltaTime;
			// Eases from 'from' to 'to' over the share of the animation time still left.
			scrollRect.transform.localPosition = new Vector3(Mathf.Lerp (to.x, from.x,  Mathf.SmoothStep(0, 1, timeRemaining / timeOfAnimation)), 0, 0);
			yield return null;
		}
	}
	
	//Select the previous item in the start menu
	public void PreviousItem() {
		if(selectedItemId > 0) {
			SetActiveObject(selectedItemId - 1);
		}
		else if(selectedItemId == 0) {
			// From the first item the content jumps to -1615, the position listed for index 12,
			// then slides to index 11.
			scrollRect.transform.localPosition = new Vector3(-1615, 0, 0);
			selectedItemId = 11;
			SetActiveObject(selectedItemId);
		}
	}
	
	//Selected the next item in teh start menu
	public void NextItem() {
		if(selectedItemId < gameToysMenuImages.Count - 1) {
			SetActiveObject(selectedItemId + 1);
		}
		else if(selectedItemId == gameToysMenuImages.Count - 1) {
			// From the last item the content jumps to 1930, the position for index 3, then slides
			// to index 4.
			scrollRect.transform.localPosition = new Vector3(1930, 0, 0);
			selectedItemId = 4;
			SetActiveObject(selectedItemId);
		}
	}
	
	//Deactive all highlight
	private void DeactivateAllHightlights() {
		foreach(GameObject item in gameToysMenuImages) {
			if(item.GetComponent<Item>().tier != 8) {
				item.transform.FindChild("Border").GetComponent<Image>().sprite = unselectedItem;
			}
			else {
				item.transform.FindChild("Border").GetComponent<Image>().sprite = unselectedItemRoyal;
			}

			// Locked tier 8 items keep their locked Royal frame even when unselected.
			if(item.GetComponent<Item>().tier == 8 && 
			   !item.GetComponent<Item>().isUnlocked) {
				item.transform.FindChild("Border").GetComponent<Image>().sprite = unselectedLockedFrameRoyal;
			}
		}
	}
	
	private void SetOutlinesColor(Transform parent, Color32 color) {
		// GetComponentsInChildren includes the parent's own Outline as well as its descendants'.
		Outline[] outlines = parent.GetComponentsInChildren<Outline>();
		foreach(Outline outline in outlines) {
			outline.effectColor = color;
		}
	}

	private string GetTimeString(float time) {
		var minutes = Mathf.FloorToInt(time / 60F);
		// E.g. 125.7 s gives 2 minutes and 5 seconds, shown as "2:05".
		var seconds = Mathf.FloorToInt(time - minutes * 60);
		return string.Format("{0:0}:{1:00}", minutes, seconds);
	}

	public static string GetTimeStringWithHours(float time) {
		// E.g. 3725 s gives "1h 02min"; leftover seconds are dropped.
		var h = Mathf.FloorToInt(time / 3600F);
		var m = Mathf.FloorToInt((time - h * 3600)/60F);
		return string.Format("{0:0}h {1:00}min", h, m);
	}

	public float GetSpeed() {
		return speed;
	}

	//INSTANTIATE NEW GAMEOBJECTS
	//SetScore, instantiate smallToy, etc.
	
	//Instatiate small toy (all small toys from prefab)
	private void InstantiateSmallToy() {
		// Spawns at the current toy's position, so a toy must exist from InitGame onwards.
		Instantiate(smallToy, selectedToy.transform.position, Quaternion.identity);
	}
	
	//Instantiate additional toys if item is fish
	private void InstantiateFishSmallToys() {
		foreach(GameObject toy in miniFishToys) {
			Instantiate(toy, selectedToy.transform.position, Quaternion.identity);
		}
	}
	
	//Set current score
	private void SetScore() {
		// The speed is truncated before multiplying: 50.7 counts as 50.
		points += BASIC_POINTS * (int)speed;
		scoreText.text = points.ToString();

		// Read before the best score is updated, so it holds the previous record.
		float currentRecord = PlayerPrefs.GetInt("BestScore");

		// Skipped while any HUD clip is playing, so "HUDanimON" or "newRecord" is not replaced.
		if(!HUDgo.GetComponent<Animation>().isPlaying) {
			HUDgo.GetComponent<Animation>().Play("setPoints");
		}

		if(PlayerPrefs.GetInt("BestScore") < points) {
			PlayerPrefs.SetInt("BestScore", points);
			// No record animation plays when the previous best was 0, such as in the very first
			// game.
			if(!isRecord && currentRecord != 0) {
				isRecord = true;
				HUDgo.GetComponent<Animation>().Play("newRecord");
			}
		}

		bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString ();
	}
	
	
	private void OnApplicationPause(bool pauseStatus) {
		// Fires on resume, not on pause.
		if(!pauseStatus) {

			AdsManager.instance.ShowAd();
		}
	}
	
	

	private void RefreshItems() {
		foreach(GameObject item in gameToysMenuImages) {
			// Each Item rereads its unlock flag from PlayerPrefs and swaps its icon;
			// SetActiveObject then refreshes the Start and Buy buttons.
			item.SendMessage("CheckItemState");
		}
		leftItem.SendMessage ("CheckItemState");
		rightItem.SendMessage ("CheckItemState");
		SetActiveObject(selectedItemId);
	}

	public void BuyItem() {
		// Requests the purchase of a single fixed product id, whatever item is selected.
		UnibillManager.PurchaseItem("com.tellazo.kitty.champion.unlock");
	}

	public void AdjustScrollRect(ScrollRect effector) {
		StartCoroutine(AdjustScrollRectCourutine(effector));
	}

	public IEnumerator AdjustScrollRectCourutine(ScrollRect effector) {
		// Waits a second for the drag to settle, then halts inertia before snapping.
		yield return new WaitForSeconds(1f);
		effector.StopMovement();
		var currentPos = scrollRect.transform.localPosition.x;
		for (int i = 1; i < itemPositionsArray.Length; i++) {
			// Picks the closer of the first listed position below the current x and the one before
			// it, e.g. at x 2000 index 3 (1930) beats index 2 (2321).
			if(itemPositionsArray[i] < currentPos){
				if(Mathf.Abs(currentPos - itemPositionsArray[i]) < Mathf.Abs(currentPos - itemPositionsArray[i - 1])){
					// When canClick is true, this call's StopAllCoroutines means the coroutine
					// does not resume after the following yield.
					SetActiveObject(i);
					yield return null;
				}
				else {
					SetActiveObject(i - 1);
					yield return null;
				}
			}
		}
		// Reached with no earlier selection only when x is at or below the last position, so the
		// last item is chosen.
		SetActiveObject(itemPositionsArray.Length - 1);
	}

	/// <summary>
	/// Same frame and button logic as SetActiveObject, but with no reset of other frames, no slide
	/// and no change to selectedItemId; InfinityScrollRect calls it by message with 12 or 3.
	/// </summary>
	private void ActiveLeftOrRight(int id) {
		if(gameToysMenuImages[id].GetComponent<Item>().tier != 8) {
			gameToysMenuImages[id].transform.FindChild("Border").GetComponent<Image>().sprite = selectedItem;
		}
		else {
			gameToysMenuImages[id].transform.FindChild("Border").GetComponent<Image>().sprite = selectedItemRoyal;
		}
		
		if(gameToysMenuImages[id].GetComponent<Item>().isUnlocked) {
			startButton.SetActive(true);
			buyButton.SetActive(false);
		}
		else {
			startButton.SetActive(false);
			buyButton.SetActive(true);
			if(gameToysMenuImages[id].GetComponent<Item>().tier == 8) {
				gameToysMenuImages[id].transform.FindChild("Border").GetComponent<Image>().sprite = selectedLockedFrameRoyal;
			}
		}
	}

	//Returns true while game is started
	public bool IsGameReady() {
		// True from InitGame until StopGame, including before the countdown starts.
		return gameReady;
	}
}
