/*
 * Runs the game's single scene controller: a singleton MonoBehaviour that switches between the
 * level menu, a timed round and the game-over screens, and turns taps and swipes on blocks into
 * charges, swaps and skill effects. OpenMenu instantiates the selected level prefab as a preview.
 * Begin spends a play, and LeaveMenu then calls PopulateGrid, which rebuilds the level and resets
 * the round state. Update counts down time and moves and, once the level reports it has ended,
 * starts BeginGameOver, which may chain into GoalComplete or ShowPersonalBest and back to
 * OpenMenu. Flags such as IsPlaying, IsPaused, IsEnding and IsBuildingGrid are shared by the frame
 * methods and the coroutines and gate what each of them does. AddPoints feeds the score multiplier
 * and the two powerbars, and LateUpdate turns powerbar fill into skill availability for UseSkill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridManagement : MonoBehaviour {
	
	// SINGLETON INSTANCE
	public static GridManagement MyInstance;

	public Camera UICamera;

	public RenderTexture ScreenShotTexture;

	public UILabel TurnsLabel;

	/// <summary>
	/// Plays left. Begin spends one per round and stores the count under the "T" preference key.
	/// </summary>
	public int Turns = 50;

	public GameObject[] Levels;

	/// <summary>
	/// Index into Levels of the level shown in the menu and played next. ScrollLeft and ScrollRight
	/// wrap it around at both ends.
	/// </summary>
	public int LevelIndex = 0;

	/// <summary>
	/// Live instance of the level prefab at LevelIndex. OpenMenu and PopulateGrid each destroy the
	/// previous instance before instantiating a fresh copy.
	/// </summary>
	public LevelBase CurrentLevel;

	public UITexture PlayButton;

	public Texture LevelPlayTex;

	public Texture LevelLockedTex;

	public UILabel LevelLabel;

	public UILabel[] TopScores;

	public GameObject RefreshingScores;

	public UILabel YourScore;

	public UILabel[] MyBestScore;

	public UILabel MyRank;

	// PANELS
	public UIPanel[] InGamePanels;
	public UIPanel PausePanel;

	/// <summary>
	/// Start replaces both entries with the powerbar renderers' own material instances, so setting
	/// _Fade on one bar leaves the other unchanged.
	/// </summary>
	public Material[] PowerbarMats;

	public GameObject[] Powerbars;

	public UIPanel[] PowerbarPanels;
	
	public UIPanel BufferingVideoPanel;

	public GameObject[] SkillDots01;
	public GameObject[] SkillActive01;
	public GameObject[] SkillDots02;
	public GameObject[] SkillActive02;

	public GameObject Power01Hint;
	public GameObject Power02Hint;
	public GameObject Power03Hint;
	public GameObject Power04Hint;

	/// <summary>
	/// Powerbar fill needed for each of the four skills, read as ascending thresholds. LateUpdate
	/// counts how many a bar has passed, and UseSkill charges a skill by its entry.
	/// </summary>
	public int[] SkillBlocksRequired;

	public float[] SkillCoolDownRequired;
	/// <summary>
	/// Seconds since each skill was last used, compared against SkillCoolDownRequired. Both players
	/// share these entries, so using a skill restarts its cooldown for both of them.
	/// </summary>
	public float[] CurrentSkillCoolDownTime;

	/// <summary>
	/// Fill of the two players' powerbars. Each AddPoints call adds one to both, and UseSkill draws
	/// one of them down.
	/// </summary>
	public float[] PowerbarsCurrent;
	public float[] PowerbarsMax;
	/// <summary>
	/// _Fade shader values at each of the four thresholds. A bar's fade is interpolated between
	/// neighbouring stops.
	/// </summary>
	public float[] PowerbarSkillStops;
	/// <summary>
	/// Number of thresholds, 0 to 4, that each powerbar has reached. Every LateUpdate pass
	/// recomputes it, and UseSkill reads it.
	/// </summary>
	public int[] PowerbarCurrentSkillStop;

	public float WordChance;

	public float ExplosionRadius;
	public float DefaultClickRadius;

	/// <summary>
	/// Radius around a successfully charged block. While IsMegaCharge is on, every other Block
	/// inside it is also charged.
	/// </summary>
	public float MegaExplosionRadius;

	public float BlockRemoveRate;

	// WHAT TO BUILD
	public GameObject[] CubePrefabs;

	public Vector3 GridOrigin = Vector3.zero;
	public float GridSpacing;

	// UI STATES
	public UIPanel GoalPanel;
	public GameObject GoalCompleteUI;
	public GameObject CompleteUI;
	public GameObject GameOverLabel;

	public GameObject DidUnlockUI;
	/// <summary>
	/// Set by GoalComplete. OpenMenu plays the unlock animation when it is true and then clears it.
	/// </summary>
	public bool didUnlock = false;

	public UIPanel GameOverPanel;
	public UIPanel GameOverTitle;

	public UIPanel MenuPanel;

	public UIPanel ScorePanel;
	public UILabel ScoreLabel, MultiplierLabel;
	public UITexture MultiplierLabelGlow;
	public UILabel RunLengthLabel;
    public int Score = 0;

    public UILabel TimeLabel;
	public TweenScale TimeTween;
	/// <summary>
	/// Last whole second that triggered the timer pulse, so each second of the final 45 pulses
	/// TimeTween only once.
	/// </summary>
	public int LastSeconds = 0;

	// GAME STATES
	public float GameTime = 0;
	public int MoveLimit = 0;
	/// <summary>
	/// Moves left in the round, loaded from the level's MoveLimit. Each successful charge takes
	/// one, and reaching zero ends the round.
	/// </summary>
	public int MoveCount = 0;

	/// <summary>
	/// Score multiplier. AddPoints applies the current value and then raises it by one. TrackPoints
	/// drops it back to 1 after PointMultiplierRate seconds pass without points.
	/// </summary>
	public int PointMultiplier;
	public float PointMultiplierRate;
	/// <summary>
	/// Seconds of scaled time since the last AddPoints call. It is counted only while a round is
	/// live, not paused and not building.
	/// </summary>
	public float LastPointTime = 0f;

	public int RemoveCount = 0;
	public int RunLength = 0;

	public bool CanUpdate = false;
	/// <summary>
	/// A round advances in Update only while it is playing, not paused and not ending.
	/// </summary>
	public bool IsPlaying = false;
	public bool IsPaused = false;
	/// <summary>
	/// Set by Update when time or moves run out. Game over starts only once the level also reports
	/// IsEnded.
	/// </summary>
	public bool IsEnding = false;

	public int Width;
	public int Length;
	public int Height;

	public float CubeSpeed;
	public float UpdateCubeSpeed;
	public float EmitCubeSpeed;

	public float BuildSpeed;

	/// <summary>
	/// True during LeaveMenu's multi-frame transition. It suspends the menu preview in LateUpdate
	/// and the multiplier timer in TrackPoints.
	/// </summary>
	public bool IsBuildingGrid = false;

	public float PlayHeight;

	public float ViewDist;

	public bool InitGrid = false;

	public BlockBase LastTouchedSlot;

	public int UpdateBatchSize;

	public bool DidMatch = false;

	// GAME INPUT LOGIC
	public bool FingerDown = false;
	public bool TouchValid = false;
	public bool TouchBegan = false;
	public GameObject TouchObj;
	/// <summary>
	/// Real seconds between the last tap and the current frame. While FingerDown is false, a touch
	/// older than TouchLength is dropped.
	/// </summary>
	public float TouchTime;
	public float TouchDelta;
	public Vector2 TouchPos;
	public float TouchLength;
	public float LastTouchTime;
	public float TouchSpeed;

	/// <summary>
	/// Skill flags. IsPower01 makes the next tap a lightning strike, IsPower03 makes the next
	/// finger drag the path swept by ActivateSkill_03, and IsPower04 stays on while
	/// ActivateSkill_04 runs. LateUpdate hides a skill's indicator once its flag goes false.
	/// </summary>
	public bool IsPower01 = false;
	public bool IsPower02 = false;
	public bool IsPower03 = false;
	public bool IsPower04 = false;

	public float DefaultRemoveSpeed;
	public float CurrentRemoveSpeed;
	public float RemoveSpeedIncrease;

	public ParticleSystem ExploSystem;
	public ParticleSystem ChargedExploSystem;

	public ParticleSystem Skill03SwipeSystem;
	public LineRenderer Skill03LineRenderer;

	public TweenScale MoveEffect;

	// ENERGY TOUCH
	public float EnergyLevel = 0f;
	public float ChargeRate;
	public float ChargingOffset;

	// ENERGY EFFECTS
	public FireLightning LightningBolt;
	public FireBeam LaserBeam;

	public AnimationCurve LightningChanceCurve;
	public AnimateLightningSheet LightningSheet;

	public List<BlockBase> Slots = new List<BlockBase>();
	public List<BlockBase> RemoveSlots = new List<BlockBase>();
	public List<BlockBase> TempRemove = new List<BlockBase>();
	public List<BlockBase> EnergizedSlots = new List<BlockBase>();
	
	public float SliceWidth;

	public float BlastTouchSpeed;
	/// <summary>
	/// On for MegaChargeTime seconds after skill 2, widening each successful charge to nearby
	/// blocks.
	/// </summary>
	public bool IsMegaCharge = false;
	public float MegaChargeTime;

	public Vector2 NextTypeSpeed;
	public float NextTypeTime;
	public float SwitchTypeTime;

	public int NumberOfTypes;

	public GameObject[] CubeNotifiers;
	public AnimationCurve NotifierCurve;

	/// <summary>
	/// Screen positions of the skill 3 swipe, recorded by the finger handlers and swept by
	/// ActivateSkill_03.
	/// </summary>
	public Vector3 SwipeStart, SwipeEnd;

	public bool IsShowingFullscreenAd = false;

	/// <summary>
	/// Registers this component as the shared instance before any Start runs, so other scripts can
	/// reach it through MyInstance.
	/// </summary>
	private void Awake() {
		MyInstance = this;
	}

	/// <summary>
	/// Value of the FirstRun preference, read in Start.
	/// </summary>
	public int hasShownTutorial = 0;

	/// <summary>
	/// Set by OpenMenu. LateUpdate uses it with ScoresLastRefreshed to preview the level after half
	/// a second and to refresh the scores once, two seconds after the menu opened.
	/// </summary>
	public bool hasMenuOpened = false;

	public float ScoresLastRefreshed = 0f;

	public bool hasShown30SecondWarning = false;

// Use this for initialization
	void Start () {
		
		// Start sets up the opening menu: it hides skill hints, resets power flags, takes per-bar
		// material instances and starts the multiplier timer. It also tweens the in-game and
		// powerbar panels out and leaves IsPaused on. No level is instantiated here; OpenMenu does
		// that.
		Turns = 50000;

		TurnsLabel.text = Turns.ToString() + "\nPlays";

		hasShownTutorial = PlayerPrefs.GetInt("FirstRun", 0);

		Power01Hint.SetActive(false);
		Power02Hint.SetActive(false);
		Power03Hint.SetActive(false);
		Power04Hint.SetActive(false);

		IsPower01 = false;
		IsPower02 = false;
		IsPower03 = false;
		IsPower04 = false;

		IsMegaCharge = false;

		// Touch timing is measured against this real-time stamp, which OnTap refreshes on every
		// tap.
		LastTouchTime = Time.realtimeSinceStartup;

        MenuPanel.gameObject.SetActive(true);

        IsPaused = false;
        IsPlaying = false;

		// Accessing renderer.material gives each bar its own material instance, so their _Fade
		// values stay independent.
		PowerbarMats[0] = Powerbars[0].renderer.material;
		PowerbarMats[1] = Powerbars[1].renderer.material;
		PowerbarMats[0].SetFloat("_Fade",0f);
		PowerbarMats[1].SetFloat("_Fade",0f);

		// The flag guard keeps TrackPoints to a single loop. PopulateGrid uses the same check.
		if (!isTrackingPoints) {
			StartCoroutine(TrackPoints());
		}

		IsPaused = true;

		for (int i = 0; i < PowerbarPanels.Length; i++) {
			PowerbarPanels[i].GetComponent<UITweener>().PlayReverse();
		}
		
		MenuPanel.gameObject.SetActive(true);
		MenuPanel.GetComponent<UITweener>().Reset();
		MenuPanel.GetComponent<UITweener>().PlayForward();

		LevelLabel.text = "Level - " + (LevelIndex + 1).ToString();

		for (int i = 0; i < InGamePanels.Length; i++) {
			InGamePanels[i].GetComponent<UITweener>().PlayReverse();
		}

		GameOverPanel.gameObject.SetActive(false);
		GameOverTitle.gameObject.SetActive(false);
		GoalCompleteUI.SetActive(false);
		NewPersonalBest.SetActive(false);
		ShareScreenShot.SetActive(false);
		GameOverMenuBar.SetActive(true);
		CompleteUI.SetActive(false);

		BufferingVideoPanel.gameObject.SetActive(false);
		PausePanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Wipes every saved preference, leaves 10 plays stored under "T", saves and quits the
	/// application.
	/// </summary>
	public void ResetPrefs() {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("T",10);
		PlayerPrefs.Save();

		Turns = 10;

		Application.Quit();
	}

	/// <summary>
	/// A timeScale of zero freezes everything driven by Time.deltaTime, such as the round clock and
	/// the timed waits in the coroutines. Timing based on Time.realtimeSinceStartup keeps running.
	/// </summary>
	public void PauseGame() {
		IsPaused = true;
		PausePanel.gameObject.SetActive(true);
		Time.timeScale = 0f;
	}

	/// <summary>
	/// Restores normal time. If skill 3 is still aiming, ActivateSkill_03 sets its slow motion
	/// again on its next frame, because IsPaused is now false.
	/// </summary>
	public void UnPauseGame() {
		IsPaused = false;
		PausePanel.gameObject.SetActive(false);
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Steps to the previous level and rebuilds the menu for it. It wraps from the first level to
	/// the last: with three levels, index 0 becomes 2.
	/// </summary>
	public void ScrollLeft() {
		LevelIndex--;
		if (LevelIndex < 0) {
			LevelIndex = Levels.Length - 1;
		}
		OpenMenu();
	}

	/// <summary>
	/// Steps to the next level, wrapping from the last back to 0, and rebuilds the menu.
	/// </summary>
	public void ScrollRight() {
		LevelIndex++;
		if (LevelIndex > Levels.Length - 1) {
			LevelIndex = 0;
		}
		OpenMenu();
	}

	/// <summary>
	/// Marks that a high-score screenshot was taken this round. It limits the capture to once per
	/// round and later decides whether the personal-best banner appears. PopulateGrid clears it.
	/// </summary>
	public bool didCapture = false;

	public GameObject NewPersonalBest;
	public GameObject ShareScreenShot;
	public GameObject GameOverMenuBar;

	/// <summary>
	/// Runs the game-over sequence: optional high-score screenshot, multiplier reset, game-over
	/// title, a three-second wait, then grid explosion and panel. A goal check follows that may
	/// unlock the next level, and the score is submitted last. StartCoroutine runs it up to its
	/// first yield at once, so IsEnding is already false when Update returns and the sequence is
	/// not restarted next frame.
	/// </summary>
	IEnumerator BeginGameOver() {

		float CurrentTime = 0f;

		Power01Hint.SetActive(false);
		Power02Hint.SetActive(false);
		Power03Hint.SetActive(false);
		Power04Hint.SetActive(false);

		IsPaused = true;
		IsEnding = false;

        // A screenshot is taken only when the score beats the level's top score, which GetTopScore
        // must report as at least -1, and only once per round.
        if (CurrentLevel != null && CurrentLevel.GetTopScore() >= -1 && Score > CurrentLevel.GetTopScore() && !didCapture) {
			didCapture = true;
			for (int i = 0; i < NonScreenShotGUI.Length; i++) {
				NonScreenShotGUI[i].SetActive(false);
			}

			ScreenShotGUI.SetActive(true);
			ScreenShotGUI.transform.GetChild(0).FindChild("Score").GetComponent<UILabel>().text = Score.ToString("N0");

			// The screenshot layout stays up across one yielded frame before the normal GUI is
			// restored.
			Application.CaptureScreenshot(ScreenShotFilename);

			yield return 1;

			ScreenShotGUI.SetActive(false);

			for (int i = 0; i < NonScreenShotGUI.Length; i++) {
				NonScreenShotGUI[i].SetActive(true);
			}
		}

		// Clears the combo so the multiplier label and timer restart from x1.
		MultiplierLabel.fontSize = MultiplierMinFontSize;
		PointMultiplier = 1;
		MultiplierLabelGlow.alpha = 0f;
		RunLength = 0;
		
		for (int i = 0; i < PowerbarPanels.Length; i++) {
			PowerbarPanels[i].GetComponent<UITweener>().PlayReverse();
		}
		
		YourScore.text = "Your Score:\n" + Score;
		
		MenuPanel.gameObject.SetActive(false);
		PausePanel.gameObject.SetActive(false);
		
		GoalCompleteUI.SetActive(false);
		NewPersonalBest.SetActive(false);
		ShareScreenShot.SetActive(false);
		GameOverMenuBar.SetActive(true);
		CompleteUI.SetActive(false);
		
		CompleteUI.SetActive(false);
		GameOverTitle.gameObject.SetActive(true);

		GameOverLabel.SetActive(true);

		GameOverTitle.GetComponent<TweenAlpha>().Reset();
		GameOverTitle.GetComponent<TweenAlpha>().PlayForward();

		GameOverTitle.GetComponent<TweenPosition>().Reset();
		GameOverTitle.GetComponent<TweenPosition>().PlayForward();

		// Waits three seconds of scaled time so the title tweens play before the grid explodes.
		while (CurrentTime < 3f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}

		CurrentLevel.ExplodeGrid();
		
		GameOverPanel.gameObject.SetActive(true);
		GameOverPanel.GetComponent<UITweener>().Reset();
		GameOverPanel.GetComponent<UITweener>().PlayForward();
		
		for (int i = 0; i < InGamePanels.Length; i++) {
			InGamePanels[i].GetComponent<UITweener>().PlayReverse();
		}
		
		// Only a score strictly above the goal completes the level. A score equal to the goal
		// counts as a miss.
		if (Score > CurrentLevel.Goal) {
			// PLAY GOAL COMPLETE
			CurrentLevel.IsComplete = true;

			if (LevelIndex < Levels.Length - 1) {
				// A temporary copy of the next level prefab is created only to load and update its
				// saved lock state, then destroyed straight away.
				GameObject NextLevelObj = Instantiate(Levels[LevelIndex + 1]) as GameObject;

				LevelBase NextLevel = NextLevelObj.GetComponent<LevelBase>();
				NextLevel.LoadData();
				
				// GoalComplete runs only when the next level was still locked. Otherwise, as with
				// the last level or a missed goal, the personal-best banner follows if a
				// screenshot was taken.
				if (NextLevel.IsLocked) {
					NextLevel.IsLocked = false;
					NextLevel.SaveData();
					
					Destroy(NextLevelObj);
					NextLevel = null;

					StartCoroutine(GoalComplete());
				} else {
					Destroy(NextLevelObj);
					NextLevel = null;
					if (didCapture) {
						StartCoroutine(ShowPersonalBest(false));
					}
				}
			} else {
				if (didCapture) {
					StartCoroutine(ShowPersonalBest(false));
				}
			}
		} else {
			if (didCapture) {
				StartCoroutine(ShowPersonalBest(false));
			}
		}

		// The score is submitted for every finished round, after the completion branches have
		// started their own coroutines.
		PlayerData.MyInstance.SubmitScore(CurrentLevel.ID, Score);
	}

	/// <summary>
	/// Plays the level-complete timeline: a 1 s pause, then the goal banner slides in. 0.45 s later
	/// the complete badge replaces the game-over label, and 2.4 s more pass before the unlock is
	/// recorded. LevelIndex then moves to the next level unless it is already the last, and either
	/// the personal-best banner or the menu follows.
	/// </summary>
	IEnumerator GoalComplete() {
		float CurrentTime = 0f;
		
		CompleteUI.SetActive(false);
		while (CurrentTime < 1f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}
		
		CurrentTime = 0f;
		
		GoalCompleteUI.SetActive(true);
		GoalCompleteUI.GetComponent<TweenPosition>().Reset();
		GoalCompleteUI.GetComponent<TweenPosition>().PlayForward();
		
		while (CurrentTime < 0.45f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}
		
		GameOverLabel.SetActive(false);
		CompleteUI.SetActive(true);
		CompleteUI.GetComponent<TweenScale>().Reset();
		CompleteUI.GetComponent<TweenScale>().PlayForward();
		
		CurrentTime = 0f;
		while (CurrentTime < 0.4f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}			
		
		CurrentTime = 0f;
		while (CurrentTime < 2f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}
		didUnlock = true;

		if (LevelIndex < Levels.Length - 1) {
			LevelIndex++;
		}

		if (didCapture) {
			StartCoroutine(ShowPersonalBest(true));
		} else {
			OpenMenu();	
		}
	}

	/// <summary>
	/// Shows the new-best banner and share button in place of the game-over menu bar. Passing false
	/// adds a two-second delay first. BeginGameOver passes false; GoalComplete passes true after
	/// its own waits.
	/// </summary>
	IEnumerator ShowPersonalBest(bool didWait = true) {
		if (!didWait) {
			yield return new WaitForSeconds(2f);
		}
		GameOverLabel.SetActive(false);
		GoalCompleteUI.SetActive(false);
		
		NewPersonalBest.SetActive(true);
		NewPersonalBest.GetComponent<TweenScale>().Reset();
		NewPersonalBest.GetComponent<TweenScale>().PlayForward();
		
		ShareScreenShot.SetActive(true);
		ShareScreenShot.GetComponent<TweenPosition>().Reset();
		ShareScreenShot.GetComponent<TweenPosition>().PlayForward();
		
		GameOverMenuBar.SetActive(false);
	}
	
	void OpenGameOver() {
		StartCoroutine(BeginGameOver());
	}
	
	/// <summary>
	/// Resets the menu for the level at LevelIndex. It hides the purchase screen and skill hints,
	/// clears the combo and replaces CurrentLevel with a fresh instance of that level for preview.
	/// It then shows a lock or play button depending on the level's saved state.
	/// </summary>
	public void OpenMenu() {
		PurchaseAppScreen.MyInstance.Hide();

		Power01Hint.SetActive(false);
		Power02Hint.SetActive(false);
		Power03Hint.SetActive(false);
		Power04Hint.SetActive(false);

		MultiplierLabel.fontSize = MultiplierMinFontSize;
		PointMultiplier = 1;
		MultiplierLabelGlow.alpha = 0f;
		RunLength = 0;

		IsPaused = true;
		IsPlaying = false;

		for (int i = 0; i < PowerbarPanels.Length; i++) {
			PowerbarPanels[i].GetComponent<UITweener>().PlayReverse();
		}

		DidUnlockUI.SetActive(false);

		MenuPanel.gameObject.SetActive(true);

		if (CurrentLevel != null) {
			// DestroyImmediate removes the old level before the new one is created in this same
			// call, so the two never exist together.
			DestroyImmediate(CurrentLevel.gameObject);
			CurrentLevel = null;
		}

		GameObject LevelObj = Instantiate(Levels[LevelIndex]) as GameObject;
		CurrentLevel = LevelObj.GetComponent<LevelBase>();
		CurrentLevel.LoadData();
		// The first level is always playable. This changes only the loaded instance, not the saved
		// data.
		if (LevelIndex == 0) {
			CurrentLevel.IsLocked = false;
		}

		MenuPanel.GetComponent<UITweener>().Reset();
		MenuPanel.GetComponent<UITweener>().PlayForward();

		LevelLabel.text = "Level - " + (LevelIndex + 1).ToString();

		MyBestScore[0].text = string.Empty;
		MyBestScore[1].text = string.Empty;
		MyRank.text = string.Empty;
			
		for (int i = 0; i < TopScores.Length; i++) {
			TopScores[i].text = string.Empty;
		}

		for (int i = 0; i < InGamePanels.Length; i++) {
			InGamePanels[i].GetComponent<UITweener>().PlayReverse();
		}
		
		GameOverPanel.gameObject.SetActive(false);
		GameOverTitle.gameObject.SetActive(false);
		GoalCompleteUI.SetActive(false);
		CompleteUI.SetActive(false);
		
		PausePanel.gameObject.SetActive(false);

		// A locked level swaps the play button texture and hides the plays counter. Begin then
		// offers the unlock screen instead of starting.
		if (CurrentLevel.IsLocked) {
			PlayButton.mainTexture = LevelLockedTex;
			TurnsLabel.enabled = false;
		} else {
			PlayButton.mainTexture = LevelPlayTex;
			TurnsLabel.enabled = true;
		}

		BufferingVideoPanel.gameObject.SetActive(false);

		// Starts the timer LateUpdate uses for the delayed level preview and score refresh.
		ScoresLastRefreshed = Time.realtimeSinceStartup;
		hasMenuOpened = true;

		if (didUnlock) {
			didUnlock = false;

			DidUnlockUI.SetActive(true);
			DidUnlockUI.GetComponent<TweenScale>().Reset();
			DidUnlockUI.GetComponent<TweenScale>().PlayForward();
		}
	}
	
	/// <summary>
	/// Switches the UI to play mode: tweens the powerbar and in-game panels in and hides the menu,
	/// pause, buffering and game-over elements.
	/// </summary>
	void OpenInGame() {
		for (int i = 0; i < PowerbarPanels.Length; i++) {
			PowerbarPanels[i].GetComponent<UITweener>().PlayForward();
		}
		
		MenuPanel.gameObject.SetActive(false);
		GameOverPanel.gameObject.SetActive(false);
		GameOverTitle.gameObject.SetActive(false);
		GoalCompleteUI.SetActive(false);
		NewPersonalBest.SetActive(false);
		ShareScreenShot.SetActive(false);
		GameOverMenuBar.SetActive(true);
		CompleteUI.SetActive(false);
		
		PausePanel.gameObject.SetActive(false);

		BufferingVideoPanel.gameObject.SetActive(false);
		
		for (int i = 0; i < InGamePanels.Length; i++) {
			InGamePanels[i].GetComponent<UITweener>().PlayForward();
		}
	}
	
	public void BeginFullscreenAd() {
		
	}

	public void BeginOffer() {
		
	}

	public void AbortAd() {
		IsShowingFullscreenAd = false;
	}

	void OnApplicationQuit() {
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Saves preferences on every pause change, since the argument is not checked.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Per-frame round logic. It handles the back key and hands over to the game-over sequence when
	/// ending. It then processes the current touch, counts down time and checks end conditions, and
	/// finally refreshes the clock, score and multiplier labels.
	/// </summary>
	void Update() {
		// Escape saves preferences and loads the scene named "Exit".
		if (Input.GetKeyDown(KeyCode.Escape)) {
			PlayerPrefs.Save();
			Application.LoadLevel("Exit");
		}

		// Game over starts only when both the round's end flag and the level's own IsEnded are
		// set.
		if (IsEnding && CurrentLevel.IsEnded) {
			IsPlaying = false;
			OpenGameOver();
		}
		
		if (IsPlaying && !IsEnding && !IsPaused) {
			if (TouchBegan) {
				TouchTime = Time.realtimeSinceStartup - LastTouchTime;

				// Without the finger held, a touch older than TouchLength real seconds is
				// cancelled. TouchTime is measured from LastTouchTime, which OnTap sets.
				if (!FingerDown) {
					if (TouchTime > TouchLength) {
						StopTouch();
					}
				}

				if (TouchValid && TouchObj != null) {
					DidMatch = false;

					if (TouchTime >= 0 && TouchObj != null) {
						// A charge counts as a match only when the block was not already charged
						// and Charge returns true.
						if (!IsMegaCharge) {
							Block LT = TouchObj.GetComponent<Block>();

							if (LT.IsCharged == false) {
								DidMatch = LT.Charge(2);
							} else {
								DidMatch = false;
							}
						} else {
							Block LT = TouchObj.GetComponent<Block>();
							
							if (LT.IsCharged == false) {
								DidMatch = LT.Charge(2);
							} else {
								DidMatch = false;
							}

							// During a mega charge, a successful charge also charges every Block
							// whose collider lies within MegaExplosionRadius of the touched block.
							// These extra charges do not cost moves.
							if (DidMatch) {
								Collider[] Hits = Physics.OverlapSphere(TouchObj.transform.position, MyInstance.MegaExplosionRadius);
								if (Hits.Length > 0) {
									for (int j = 0; j < Hits.Length; j++) {
										Block ThisBlock = Hits[j].GetComponent<Block>();
										if (ThisBlock != null) {
											ThisBlock.Charge(2);
										}
									}
								}
							}
						}
						// Each successful charge costs one move and plays the move effect.
						if (MyInstance.DidMatch) {
							MyInstance.MoveEffect.enabled = true;
							MyInstance.MoveEffect.Reset();
							MyInstance.MoveEffect.PlayForward();

							MoveCount--;
						}
					}
				}
			}

			// The clock runs on scaled time, so pausing or skill 3's slow motion slows it too.
			GameTime -= Time.deltaTime;
			
			// The warning fires once per round; PopulateGrid clears the flag.
			if (GameTime < 30f && !hasShown30SecondWarning) {
				hasShown30SecondWarning = true;

				WordController.MyInstance.ShowWarning(new Vector3(Screen.width / 2, Screen.height / 2, 0f), "30Seconds");
			}
			
			// Running out of time or moves clamps the clock to zero and marks the round as ending.
			// The level still has to report IsEnded before game over starts.
			if (GameTime <= 0f || MoveCount <= 0) {
				StopTouch();
				
				GameTime = 0f;
				IsEnding = true;
			}

			// Clears the touch at the end of every playing frame, so each tap registered by OnTap
			// is acted on by a single Update pass.
			StopTouch();
		}
		
		// Formats the clock as mm:ss. For example, 125.7 seconds gives Minutes 2 and Seconds
		// (int)5.7 = 5, shown as 02:05.
		int Minutes = (int)(GameTime / 60f);
		int Seconds = (int)(GameTime - (Minutes * 60f));
		TimeLabel.text = Minutes.ToString("D2") + ":" + Seconds.ToString("D2");
		// In the last 45 seconds the time label pulses once for each new whole second.
		if (Minutes <= 0 && Seconds <= 45 && LastSeconds != Seconds) {
			LastSeconds = Seconds;
			TimeTween.enabled = true;
			TimeTween.Reset();
			TimeTween.PlayForward();
		}
		
		ScoreLabel.text = Score.ToString("N0");
		MultiplierLabel.text = "x " + PointMultiplier.ToString();
	}
	
	/// <summary>
	/// Starts a round from the menu. A locked level opens the unlock screen. A player with plays
	/// left spends one, saves the count at once and runs LeaveMenu. A player with none gets the
	/// purchase screen.
	/// </summary>
	public void Begin() {
		if (CurrentLevel.IsLocked) {
			PurchaseAppScreen.MyInstance.DisplayUnlockLevel();
		} else if (Turns > 0) {
			Turns--;
			
			PlayerPrefs.SetInt("T",MyInstance.Turns);
			PlayerPrefs.Save();
			
			StartCoroutine(LeaveMenu());
		} else {
			PurchaseAppScreen.MyInstance.Display();
		}
	}
	
	/// <summary>
	/// Menu-to-game transition: reverses the menu tween and calls Explode on its TitleShake, waits
	/// 0.5 s, explodes the preview grid, waits 1.5 s more, then builds the real round.
	/// IsBuildingGrid stays on throughout, so LateUpdate's preview does not run during the
	/// transition.
	/// </summary>
	IEnumerator LeaveMenu() {
		IsBuildingGrid = true;
		float CurrentTime = 0f;
		
		MenuPanel.GetComponent<UITweener>().PlayReverse();
		MenuPanel.GetComponent<TitleShake>().Explode();
		
		while (CurrentTime < 0.5f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}

		CurrentTime = 0f;
		
		if (CurrentLevel != null) {
			CurrentLevel.ExplodeGrid();
		}
		
		while (CurrentTime < 1.5f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}
		
		MenuPanel.gameObject.SetActive(false);
		
		IsBuildingGrid = false;

		PopulateGrid();
	}

	/// <summary>
	/// Ends the current touch. When the touch produced a match, it also resets the touch timestamp
	/// and calls SwitchType before clearing the flags.
	/// </summary>
	public void StopTouch() {
		if (DidMatch) {
			if (TouchValid) {
				LastTouchTime = 0f;
				SwitchType();
			}
		}

		TouchBegan = false;
		TouchValid = false;
		TouchTime = 0;
		
		if (TouchObj != null) {
			TouchObj = null;
		}
	}

	public GameObject ScreenShotGUI;

	public GameObject[] NonScreenShotGUI;

	public string ScreenShotFilename = "ChainedScreenShot.png";
	
	public int MultiplierMinFontSize;
	public int MultiplierMaxFontSize;
	public AnimationCurve MultiplierPulseCurve;
	public ParticleSystem MultiplierResetEffect;

	/// <summary>
	/// Runs after Update each frame. It drives the delayed menu preview and score refresh and
	/// advances skill cooldowns. It also decides which skill dots are lit and how full each
	/// powerbar looks, and retires skill indicators whose effects have ended.
	/// </summary>
	void LateUpdate() {
		if (hasMenuOpened) {
			if (!IsPlaying && !IsBuildingGrid) {
				// Half a second after the menu opens, the level is previewed if it is not built
				// yet. At two seconds the scores are requested once and the timer stops.
				if (Time.realtimeSinceStartup - ScoresLastRefreshed > 0.5f) {
					if (!CurrentLevel.isBuilt) {
						CurrentLevel.Preview();
					}
				}
			}
			if (Time.realtimeSinceStartup - ScoresLastRefreshed > 2f) {
				hasMenuOpened = false;
				PlayerData.MyInstance.UpdateScores();
			}
		}

		RunLengthLabel.text = MoveCount.ToString();

		// Cooldown timers advance in every frame, in menus as well as play. UseSkill zeroes one
		// when its skill fires.
		for (int i = 0; i < CurrentSkillCoolDownTime.Length; i ++) {
			CurrentSkillCoolDownTime[i] += Time.deltaTime;
		}

		// The stops are reset to 0 and raised by each threshold the bar has reached. With
		// ascending thresholds, the last check that passes leaves the highest stop. A dot lights
		// only once the matching cooldown has also elapsed.
		PowerbarCurrentSkillStop[0] = 0;
		PowerbarCurrentSkillStop[1] = 0;

		if (PowerbarsCurrent[0] >= SkillBlocksRequired[0]) {
			if (CurrentSkillCoolDownTime[0] > SkillCoolDownRequired[0]) {
				SkillDots01[0].SetActive(true);
			} else {
				SkillDots01[0].SetActive(false);
			}
			PowerbarCurrentSkillStop[0] = 1;
		} else {
			SkillDots01[0].SetActive(false);
		}

		if (PowerbarsCurrent[0] >= SkillBlocksRequired[1]) {
			PowerbarCurrentSkillStop[0] = 2;
			if (CurrentSkillCoolDownTime[1] > SkillCoolDownRequired[1]) {
				SkillDots01[1].SetActive(true);
			} else {
				SkillDots01[1].SetActive(false);
			}
		} else {
			SkillDots01[1].SetActive(false);
		}

		if (PowerbarsCurrent[0] >= SkillBlocksRequired[2]) {
			PowerbarCurrentSkillStop[0] = 3;
			if (CurrentSkillCoolDownTime[2] > SkillCoolDownRequired[2]) {
				SkillDots01[2].SetActive(true);
			} else {
				SkillDots01[2].SetActive(false);
			}
		} else {
			SkillDots01[2].SetActive(false);
		}

		if (PowerbarsCurrent[0] >= SkillBlocksRequired[3]) {
			PowerbarCurrentSkillStop[0] = 4;
			if (CurrentSkillCoolDownTime[3] > SkillCoolDownRequired[3]) {
				SkillDots01[3].SetActive(true);
			} else {
				SkillDots01[3].SetActive(false);
			}
		} else {
			SkillDots01[3].SetActive(false);
		}

		// PLAYER 2
		if (PowerbarsCurrent[1] >= SkillBlocksRequired[0]) {
			// The second bar uses the same thresholds and the same shared cooldowns, with its own
			// dots.
			PowerbarCurrentSkillStop[1] = 1;
			if (CurrentSkillCoolDownTime[0] > SkillCoolDownRequired[0]) {
				SkillDots02[0].SetActive(true);
			} else {
				SkillDots02[0].SetActive(false);
			}
		} else {
			SkillDots02[0].SetActive(false);
		}

		if (PowerbarsCurrent[1] >= SkillBlocksRequired[1]) {
			PowerbarCurrentSkillStop[1] = 2;
			if (CurrentSkillCoolDownTime[1] > SkillCoolDownRequired[1]) {
				SkillDots02[1].SetActive(true);
			} else {
				SkillDots02[1].SetActive(false);
			}
		} else {
			SkillDots02[1].SetActive(false);
		}

		if (PowerbarsCurrent[1] >= SkillBlocksRequired[2]) {
			PowerbarCurrentSkillStop[1] = 3;
			if (CurrentSkillCoolDownTime[2] > SkillCoolDownRequired[2]) {
				SkillDots02[2].SetActive(true);
			} else {
				SkillDots02[2].SetActive(false);
			}
		} else {
			SkillDots02[2].SetActive(false);
		}

		if (PowerbarsCurrent[1] >= SkillBlocksRequired[3]) {
			PowerbarCurrentSkillStop[1] = 4;
			if (CurrentSkillCoolDownTime[3] > SkillCoolDownRequired[3]) {
				SkillDots02[3].SetActive(true);
			} else {
				SkillDots02[3].SetActive(false);
			}
		} else {
			SkillDots02[3].SetActive(false);
		}

		float Lerpa = 0f;



		// Maps fill to _Fade piecewise between the stops, and the float fill keeps the division
		// fractional. With thresholds 10, 20, 30, 40 and a fill of 15, the stop is 1 and Lerpa =
		// (15 - 10) / (20 - 10) = 0.5, so _Fade lies halfway between PowerbarSkillStops[0] and
		// [1]. Mathf.Lerp clamps Lerpa to 0..1, and past the fourth threshold the fade is fixed at
		// 1.
		switch (PowerbarCurrentSkillStop[0]) {
			case 0:
				Lerpa = PowerbarsCurrent[0] / SkillBlocksRequired[0];
				PowerbarMats[0].SetFloat("_Fade", Mathf.Lerp(0f, PowerbarSkillStops[0], Lerpa));
				break;
			case 1:
				Lerpa = (PowerbarsCurrent[0] - SkillBlocksRequired[0]) / (SkillBlocksRequired[1] - SkillBlocksRequired[0]);
				PowerbarMats[0].SetFloat("_Fade", Mathf.Lerp(PowerbarSkillStops[0], PowerbarSkillStops[1], Lerpa));
				break;
			case 2:
				Lerpa = (PowerbarsCurrent[0] - SkillBlocksRequired[1]) / (SkillBlocksRequired[2] - SkillBlocksRequired[1]);
				PowerbarMats[0].SetFloat("_Fade", Mathf.Lerp(PowerbarSkillStops[1], PowerbarSkillStops[2], Lerpa));
				break;
			case 3:
				Lerpa = (PowerbarsCurrent[0] - SkillBlocksRequired[2]) / (SkillBlocksRequired[3] - SkillBlocksRequired[2]);
				PowerbarMats[0].SetFloat("_Fade", Mathf.Lerp(PowerbarSkillStops[2], PowerbarSkillStops[3], Lerpa));
				break;
			case 4:
				
				PowerbarMats[0].SetFloat("_Fade", 1);
				break;
		}

		// The second bar uses the same mapping.
		switch (PowerbarCurrentSkillStop[1]) {
			case 0:
				Lerpa = PowerbarsCurrent[1] / SkillBlocksRequired[0];
				PowerbarMats[1].SetFloat("_Fade", Mathf.Lerp(0f, PowerbarSkillStops[0], Lerpa));
				break;
			case 1:
				Lerpa = (PowerbarsCurrent[1] - SkillBlocksRequired[0]) / (SkillBlocksRequired[1] - SkillBlocksRequired[0]);
				PowerbarMats[1].SetFloat("_Fade", Mathf.Lerp(PowerbarSkillStops[0], PowerbarSkillStops[1], Lerpa));
				break;
			case 2:
				Lerpa = (PowerbarsCurrent[1] - SkillBlocksRequired[1]) / (SkillBlocksRequired[2] - SkillBlocksRequired[1]);
				PowerbarMats[1].SetFloat("_Fade", Mathf.Lerp(PowerbarSkillStops[1], PowerbarSkillStops[2], Lerpa));
				break;
			case 3:
				Lerpa = (PowerbarsCurrent[1] - SkillBlocksRequired[2]) / (SkillBlocksRequired[3] - SkillBlocksRequired[2]);
				PowerbarMats[1].SetFloat("_Fade", Mathf.Lerp(PowerbarSkillStops[2], PowerbarSkillStops[3], Lerpa));
				break;
			case 4:
				
				PowerbarMats[1].SetFloat("_Fade", 1);
				break;
		}

		// Once a skill's flag is off, its lit indicator on either bar is hidden with a small
		// explosion burst. Skill 2 is tracked through IsMegaCharge.
		if (!MyInstance.IsPower01) {
			Power01Hint.SetActive(false);
			if (SkillActive01[0].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive01[0].transform.position;
				ExploSystem.Emit(5);
				SkillActive01[0].SetActive(false);
			}
			if (SkillActive02[0].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive02[0].transform.position;
				ExploSystem.Emit(5);
				SkillActive02[0].SetActive(false);
			}
		}
		if (!MyInstance.IsMegaCharge) {
			Power02Hint.SetActive(false);
			if (SkillActive01[1].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive01[1].transform.position;
				ExploSystem.Emit(5);
				SkillActive01[1].SetActive(false);
			}
			if (SkillActive02[1].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive02[1].transform.position;
				ExploSystem.Emit(5);
				SkillActive02[1].SetActive(false);
			}
		}
		if (!MyInstance.IsPower03) {
			Power03Hint.SetActive(false);
			if (SkillActive01[2].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive01[2].transform.position;
				ExploSystem.Emit(5);
				SkillActive01[2].SetActive(false);
			}
			if (SkillActive02[2].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive02[2].transform.position;
				ExploSystem.Emit(5);
				SkillActive02[2].SetActive(false);
			}
		}
		if (!MyInstance.IsPower04) {
			if (SkillActive01[3].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive01[3].transform.position;
				ExploSystem.Emit(5);
				SkillActive01[3].SetActive(false);
			}
			if (SkillActive02[3].activeSelf) {
				ExploSystem.gameObject.transform.position = SkillActive02[3].transform.position;
				ExploSystem.Emit(5);
				SkillActive02[3].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Builds a fresh round. It saves preferences, replaces CurrentLevel with a new instance of the
	/// selected level and clears skill flags and the screenshot marker. It then loads the time and
	/// move limits, zeroes score and powerbars, shows the in-game UI and builds the grid.
	/// </summary>
	public void PopulateGrid() {
        PlayerPrefs.Save();

        if (CurrentLevel != null) {
            DestroyImmediate(CurrentLevel.gameObject);
        }

		GameObject LevelObj = Instantiate(Levels[LevelIndex]) as GameObject;
		CurrentLevel = LevelObj.GetComponent<LevelBase>();
		CurrentLevel.LoadData();

		didCapture = false;
		
		IsPower01 = false;
		IsPower02 = false;
		IsPower03 = false;
		IsPower04 = false;

		IsPlaying = false;

		GameTime = CurrentLevel.TimeLimit;
		MoveCount = CurrentLevel.MoveLimit;
		LastSeconds = 0;
		Score = 0;
		LastPointTime = 0;

		OpenInGame();

		IsEnding = false;
		// With IsPlaying on and IsPaused off, the next Update starts counting the clock down.
		IsPlaying = true;
		IsPaused = false;
		
		CanUpdate = true;
		IsBuildingGrid = true;

		PowerbarsCurrent[0] = 0;
		PowerbarsCurrent[1] = 0;

		CurrentLevel.BuildGrid();

		IsBuildingGrid = false;

		hasShown30SecondWarning = false;

		SwitchType();

		if (!isTrackingPoints) {
			StartCoroutine(TrackPoints());
		}
	}
	
	public void AddKill() {

	}
	
	/// <summary>
	/// Adds val times the current multiplier, then raises the multiplier: three calls of 10
	/// starting at x1 add 10, 20 and 30. Resetting LastPointTime keeps the combo alive. Both
	/// powerbars gain one per call, whatever val is.
	/// </summary>
	public void AddPoints(int val) {
		Score += (val * PointMultiplier);
		
		LastPointTime = 0f;

		RunLength++;
		PointMultiplier++;

		MyInstance.PowerbarsCurrent[0]++;
		MyInstance.PowerbarsCurrent[1]++;
	}

	/// <summary>
	/// Guards against starting a second TrackPoints loop.
	/// </summary>
	public bool isTrackingPoints = false;

	/// <summary>
	/// Endless per-frame loop for the multiplier. While a round is live, it pulses the label size
	/// along MultiplierPulseCurve over the PointMultiplierRate window. When no points arrive within
	/// that window, it resets the multiplier to 1, with a burst if it was higher. The flag is set
	/// before the first yield, so it is already true when StartCoroutine returns.
	/// </summary>
	IEnumerator TrackPoints() {
		LastPointTime = 0f;
		while (true) {
			isTrackingPoints = true;

			if (!IsBuildingGrid && IsPlaying && !IsPaused) {
				LastPointTime += Time.deltaTime;
				// The curve is sampled at the elapsed fraction of the window; 0.5 s into a 2 s
				// window evaluates it at 0.25.
				float CurveEval = MultiplierPulseCurve.Evaluate(LastPointTime / MyInstance.PointMultiplierRate);
				MultiplierLabel.fontSize = (int)Mathf.Lerp(MultiplierMinFontSize, MultiplierMaxFontSize, CurveEval);
				if (LastPointTime > MyInstance.PointMultiplierRate) {
					MultiplierLabel.fontSize = MultiplierMinFontSize;
					
					if (PointMultiplier > 1) {
						MultiplierResetEffect.Emit(3);
					}
					
					PointMultiplier = 1;
					RunLength = 0;
				}	
			}

			yield return 1;
		}
	}
	
	/// <summary>
	/// Fires a skill: 1 to 4 use the first powerbar, and 5 to 8 the same skills on the second.
	/// Skills 1 to 3 leave the bar at the threshold of its highest reached stop minus the skill's
	/// own threshold. With thresholds 10, 20, 30, 40 and a fill of 25 (stop 2), skill 1 leaves 20 -
	/// 10 = 10. Skill 4 empties the bar. Each use restarts that skill's shared cooldown and lights
	/// its hint and indicator.
	/// </summary>
	public void UseSkill(int val) {
		switch (val) {
			case 1:
				IsPower01 = true;
				
				MyInstance.PowerbarsCurrent[0] = SkillBlocksRequired[(PowerbarCurrentSkillStop[0] - 1)] - SkillBlocksRequired[val - 1];
				MyInstance.CurrentSkillCoolDownTime[val - 1] = 0f;

				Power01Hint.SetActive(true);
				SkillActive01[0].SetActive(true);

				break;
			case 2:
				// A second mega charge is ignored while one is running.
				if (!IsMegaCharge) {
					IsPower02 = false;
					
					StartCoroutine(MegaCharge());
					
					MyInstance.PowerbarsCurrent[0] = SkillBlocksRequired[(PowerbarCurrentSkillStop[0] - 1)] - SkillBlocksRequired[val - 1];
					MyInstance.CurrentSkillCoolDownTime[val - 1] = 0f;

					Power02Hint.SetActive(true);
					SkillActive01[1].SetActive(true);
				}
				break;
			case 3:
				IsPower03 = true;

				MyInstance.PowerbarsCurrent[0] = SkillBlocksRequired[(PowerbarCurrentSkillStop[0] - 1)] - SkillBlocksRequired[val - 1];
				MyInstance.CurrentSkillCoolDownTime[val - 1] = 0f;

				SkillActive01[2].SetActive(true);
				Power03Hint.SetActive(true);
				StartCoroutine(ActivateSkill_03());
				break;
			case 4:
				IsPower04 = true;
				
				MyInstance.PowerbarsCurrent[0] = 0;
				MyInstance.CurrentSkillCoolDownTime[val - 1] = 0f;
				
				SkillActive01[3].SetActive(true);
				Power04Hint.SetActive(true);
				StartCoroutine(ActivateSkill_04());
				break;
			// PLAYER 2
			case 5:
				IsPower01 = true;

				MyInstance.PowerbarsCurrent[1] = SkillBlocksRequired[(PowerbarCurrentSkillStop[1] - 1)] - SkillBlocksRequired[0];
				MyInstance.CurrentSkillCoolDownTime[0] = 0f;

				Power01Hint.SetActive(true);
				SkillActive02[0].SetActive(true);

				break;
			case 6:
				if (!IsMegaCharge) {
					IsPower02 = false;

					StartCoroutine(MegaCharge());

					MyInstance.PowerbarsCurrent[1] = SkillBlocksRequired[(PowerbarCurrentSkillStop[1] - 1)] - SkillBlocksRequired[1];
					MyInstance.CurrentSkillCoolDownTime[1] = 0f;

					Power02Hint.SetActive(true);
					SkillActive02[1].SetActive(true);
				}
				break;
			case 7:
				IsPower03 = true;

				MyInstance.PowerbarsCurrent[1] = SkillBlocksRequired[(PowerbarCurrentSkillStop[1] - 1)] - SkillBlocksRequired[2];
				MyInstance.CurrentSkillCoolDownTime[2] = 0f;

				SkillActive02[2].SetActive(true);
				Power03Hint.SetActive(true);
				StartCoroutine(ActivateSkill_03());
				break;
			case 8:
				IsPower04 = true;

				MyInstance.PowerbarsCurrent[1] = 0;
				MyInstance.CurrentSkillCoolDownTime[3] = 0f;

				SkillActive02[3].SetActive(true);
				Power04Hint.SetActive(true);
				StartCoroutine(ActivateSkill_04());
				break;
		}
	}

	/// <summary>
	/// Handles a tap during play; taps while a touch is pending are ignored. With skill 1 armed,
	/// every Block under the tap takes 500 damage, and lightning fires at the last Block in the hit
	/// list, disarming the skill. Otherwise, if the first collider under the tap is a Block, it
	/// becomes the touch that Update then charges.
	/// </summary>
	void OnTap(TapGesture e) {
		if (!IsPlaying) { return; }

		MyInstance.LastTouchTime = Time.realtimeSinceStartup;
		MyInstance.FingerDown = true;

		if (!MyInstance.TouchBegan) { // We're not dragging
			if (IsPower01) {
				RaycastHit[] hit;
				
				Ray ray = Camera.main.ScreenPointToRay(e.Position);
				hit = Physics.RaycastAll(ray,1000f);
				
				Vector3 HitPoint = Vector3.zero;

				// If colliders are hit but none is a Block, HitPoint stays at the origin and the
				// skill is still used up.
				if (hit.Length > 0) {
					for (int i = 0; i < hit.Length; i++) {
						if (hit[i].collider.GetComponent<Block>()) {
							hit[i].collider.gameObject.GetComponent<Block>().Damage += 500f;
							HitPoint = hit[i].collider.gameObject.transform.position;
						}
					}
					
					LightningBolt.Fire(HitPoint);
					
					Power01Hint.SetActive(false);
					IsPower01 = false;
				}
			} else {
				TouchObj = OnCheckTap(e.Position);
				
				if (TouchObj != null) {
					MyInstance.TouchBegan = true;
					MyInstance.TouchValid = true;
					MyInstance.TouchTime = 0;
					
					MyInstance.TouchPos = e.Position;
					
					MyInstance.LastTouchedSlot = TouchObj.GetComponent<Block>();
				}
			}
		}
	}
	
	/// <summary>
	/// Holds IsMegaCharge on for MegaChargeTime seconds of scaled time.
	/// </summary>
	IEnumerator MegaCharge() {
		MyInstance.IsMegaCharge = true;
		
		float CurrentTime = 0f;
		
		while (CurrentTime < MyInstance.MegaChargeTime) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}

		MyInstance.IsMegaCharge = false;
	}
	
	/// <summary>
	/// Lifting the finger ends skill 3's aiming phase, which lets ActivateSkill_03 leave its wait
	/// loop and run the sweep.
	/// </summary>
	void OnFingerUp(FingerUpEvent e) {
		if (IsPower03) {
			SwipeEnd = e.Position;
			IsPower03 = false;
		}
	}
	
	/// <summary>
	/// Starts the skill 3 guide line. Screen pixels, whose origin is the bottom-left corner, are
	/// shifted so the screen centre becomes (0, 0).
	/// </summary>
	void OnFingerDown(FingerDownEvent e) {
		if (IsPower03) {
			SwipeStart = e.Position;
			Vector3 LineStart = SwipeStart;
			LineStart.x = SwipeStart.x - Screen.width * 0.5f;
			LineStart.y = SwipeStart.y - Screen.height * 0.5f;
			Skill03LineRenderer.renderer.enabled = true;
			Skill03LineRenderer.SetPosition(0, LineStart);
		}
	}
	
	/// <summary>
	/// Moves the end of the guide line with the finger while skill 3 is aiming.
	/// </summary>
	void OnFingerMove(FingerMotionEvent e) {
		if (IsPower03) {
			SwipeEnd = e.Position;
			Vector3 LineEnd = SwipeEnd;
			LineEnd.x = SwipeEnd.x - Screen.width * 0.5f;
			LineEnd.y = SwipeEnd.y - Screen.height * 0.5f;
			Skill03LineRenderer.SetPosition(1, LineEnd);
		}
	}

	/// <summary>
	/// Returns the first collider's GameObject within 1000 units along the camera ray through pos
	/// if it carries a Block, else null. Outside play it returns null.
	/// </summary>
	GameObject OnCheckTap(Vector2 pos) {
		if (!IsPlaying) {
			return null;
		}

		RaycastHit hit;
		
		Ray ray = Camera.main.ScreenPointToRay(pos);

		if (Physics.Raycast(ray,out hit,1000f)) {
			if (hit.collider.GetComponent<Block>()) {
				
				return hit.collider.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Skill 4 marks every block that holds a cube as charged, one emitter per 0.1 s, and then
	/// explodes the grid. It keeps IsPower04 on for four more seconds of real time, so slow motion
	/// or pause does not stretch that wait.
	/// </summary>
	IEnumerator ActivateSkill_04() {
		float CurrentTime = 0f;
		
		foreach (BlockEmitter emitter in CurrentLevel.EmitterArray) {
			for (int i = 0; i < emitter.MyBlocks.Length; i++) {
				if (emitter.MyBlocks[i].MyCube != null) {
					emitter.MyBlocks[i].IsCharged = true;
				}
			}				
			
			yield return new WaitForSeconds(0.1f);
		}
		
		float LastTime = Time.realtimeSinceStartup;
		
		CurrentLevel.ExplodeGrid();
		
		while (CurrentTime < 4f) {
			CurrentTime += Time.realtimeSinceStartup - LastTime;
			LastTime = Time.realtimeSinceStartup;
			
			yield return 1;
		}

		MyInstance.IsPower04 = false;
	}
		
	/// <summary>
	/// Skill 3 slows time to 0.2 while the player aims. It then runs at normal speed for 1.25 s,
	/// sweeping a particle effect and guide line from the swipe start to its end. Each frame it
	/// raycasts at the interpolated screen point, and at the end it damages every Block it
	/// collected.
	/// </summary>
	IEnumerator ActivateSkill_03() {
		float CurrentTime = 0f;
	
		while (IsPower03) {
			// Slow motion is not applied while paused, so the pause's zero timeScale is kept.
			if (!IsPaused) Time.timeScale = 0.2f;
			yield return 1;
		}

		Vector3 LineStart = SwipeStart, LineEnd = SwipeEnd;

		LineStart.x = SwipeStart.x - Screen.width * 0.5f;
		LineStart.y = SwipeStart.y - Screen.height * 0.5f;

		LineEnd.x = SwipeEnd.x - Screen.width * 0.5f;
		LineEnd.y = SwipeEnd.y - Screen.height * 0.5f;

		GameObject NewParticleSystem = Instantiate(Skill03SwipeSystem.gameObject) as GameObject;
		NewParticleSystem.transform.parent = Skill03SwipeSystem.transform.parent;
		NewParticleSystem.SetActive(true);

		Time.timeScale = 1f;
		Skill03LineRenderer.renderer.enabled = true;
		Skill03LineRenderer.SetPosition(0, LineStart);
		Skill03LineRenderer.SetPosition(1, LineEnd);

		Vector3 Pos = SwipeStart;
		Ray TapRay = Camera.main.ScreenPointToRay(Pos);
		
		List<Block> BlockList = new List<Block>();
		
		while (CurrentTime < 1.25f) {
			CurrentTime += Time.deltaTime;
			
			NewParticleSystem.transform.localPosition = Vector3.Lerp(LineStart, LineEnd, CurrentTime / 1.25f);

			Skill03LineRenderer.SetPosition(1, NewParticleSystem.transform.localPosition);

			// The screen point moves along the swipe in step with the particle; at 0.625 s it is
			// halfway.
			Pos = Vector3.Lerp(SwipeStart, SwipeEnd, CurrentTime / 1.25f);
			
			TapRay = Camera.main.ScreenPointToRay(Pos);
			
			RaycastHit[] Hit = Physics.RaycastAll(TapRay, 1000f);
			
			if (Hit != null) {
				foreach(RaycastHit hit in Hit) {
					if (hit.collider.GetComponent<Block>()) {
						// A block crossed in several frames is listed once per frame, so it takes
						// 1000 damage for each of those frames.
						BlockList.Add(hit.collider.GetComponent<Block>());
					}
				}
			}
			yield return 1;
		}
		
		Skill03LineRenderer.renderer.enabled = false;
		Destroy(NewParticleSystem);
		
		foreach (Block block in BlockList) {
			block.Damage += 1000f;
		}
		
		BlockList.Clear();
	}
	
	/// <summary>
	/// Swaps the block at the swipe's start with its neighbour in the swipe direction, relative to
	/// the camera, when a Block lies within 2 units. The cubes' parents, MyPos, emitter indexes and
	/// emitter slots are all exchanged, so each emitter's MyBlocks array stays in step with the
	/// moved blocks. Swipes are ignored while skill 3 is aiming.
	/// </summary>
	void OnSwipe(SwipeGesture gesture) {
		if (IsPower03) {
			return;
		}

		GameObject Tap = OnCheckTap(gesture.StartPosition);
		
		if (Tap) {
			
			RaycastHit hit;
			Ray ray = new Ray(Vector3.zero, Vector3.zero);
			
			switch (gesture.Direction) {
				case FingerGestures.SwipeDirection.Right:
					ray = new Ray(Tap.transform.position, Camera.main.transform.right);
					break;
				case FingerGestures.SwipeDirection.Left:
					ray = new Ray(Tap.transform.position,-Camera.main.transform.right);
					break;
				case FingerGestures.SwipeDirection.Up:
					ray = new Ray(Tap.transform.position, Camera.main.transform.up);
					break;
				case FingerGestures.SwipeDirection.Down:
					ray = new Ray(Tap.transform.position,-Camera.main.transform.up);
					break;
			}
			
			// Any direction other than the four handled leaves a zero ray, and the swipe is
			// dropped.
			if (ray.direction == Vector3.zero) {
				return;
			}
			
			if (Physics.Raycast(ray,out hit,2f)) {
				if (hit.collider.GetComponent<Block>()) {
					Block OldBlock = hit.collider.GetComponent<Block>();
					
					Transform BlockParent = OldBlock.transform.parent;
					Vector3 BlockPos = OldBlock.MyPos;
					int Index = OldBlock.MyEmitterIndex;
					BlockEmitter BlockEmitterScript = OldBlock.transform.parent.GetComponent<BlockEmitter>();
					
					Block NewBlock = Tap.GetComponent<Block>();
					BlockEmitter NewBlockEmitter = Tap.transform.parent.GetComponent<BlockEmitter>();
					
					OldBlock.MyCube.transform.parent = NewBlock.transform.parent;
					OldBlock.MyPos = NewBlock.transform.localPosition;
					OldBlock.MyEmitterIndex = NewBlock.MyEmitterIndex;

					NewBlockEmitter.MyBlocks[NewBlock.MyEmitterIndex] = OldBlock;

					NewBlock.MyCube.transform.parent = BlockParent;
					NewBlock.MyPos = BlockPos;
					NewBlock.MyEmitterIndex = Index;

					BlockEmitterScript.MyBlocks[Index] = NewBlock;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows notifier val for one second, scaling it by NotifierCurve, then hides it.
	/// </summary>
	IEnumerator ShowNotifier(int val) {
		float CurrentTime = 0f;
		CubeNotifiers[val].SetActive(true);
		float CurrentEval = 0f;
		while (CurrentTime < 1f) {
			CurrentTime += Time.deltaTime;
			CurrentEval = NotifierCurve.Evaluate(CurrentTime / 1f);
			CubeNotifiers[val].transform.localScale = (Vector3.one * CurrentEval);
			yield return 1;
		}
		CubeNotifiers[val].SetActive(false);
	}
	
	void SwitchType() {
	}
}
