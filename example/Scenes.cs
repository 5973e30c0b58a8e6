/*
 * Registers three named scenes with Player and builds each one in code: Splash makes the
 * SplashScreen with its logo panel and flash effect, Menu makes the whole playable scene, and Exit
 * holds a single ExitGame object. The helpers chain together: New makes an object under a parent,
 * With adds one component to it, Label and Panel build NGUI widgets on top, and At sets the local
 * position of the result. Levels builds the cube, emitter and level prefabs and passes each to
 * Player.MakeAsset, and Menu wires GridManagement, PlayerData and the other managers to the UI
 * objects it creates. Menu sets the static effects transform before its first Effect call, because
 * Effect parents every new particle system under it.
 */
using UnityEngine;

// Builds Chained's scenes from the game's own classes, doing what the Unity editor's scene files did.
// Art is blank: textures are named placeholders.
public static class Scenes {
	public static void Register() {
		Player.RegisterScene("Splash", Splash);
		Player.RegisterScene("Menu", Menu);
		Player.RegisterScene("Exit", () => With<ExitGame>("ExitGame"));
	}

	/// <summary>
	/// The parent is set before SetActive, so activation happens with the object already in place.
	/// The stub's parent setter keeps world position, so a new object stays at the world origin
	/// rather than at its parent's local origin until At sets a local position.
	/// </summary>
	static GameObject New(string name, Transform parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Accepts any Component with a public parameterless constructor and returns the added
	/// component; its gameObject is the freshly made object.
	/// </summary>
	static T With<T>(string name, Transform parent = null, bool active = true) where T : Component, new() {
		return New(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Dialogs and templates pass active false so they start hidden; everything else starts active.
	/// </summary>
	static UILabel Label(string name, Transform parent, string text, bool active = true) {
		UILabel label = With<UILabel>(name, parent, active);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Each panel gets one tween of type TTween. When text is given, a child label named name +
	/// "Text" is added, so PausePanel gets PausePanelText reading "Paused".
	/// </summary>
	static UIPanel Panel<TTween>(string name, Transform parent, string text = null) where TTween : UITweener, new() {
		UIPanel panel = With<UIPanel>(name, parent);
		panel.gameObject.AddComponent<TTween>();
		if (text != null) Label(name + "Text", panel.transform, text);
		return panel;
	}

	/// <summary>
	/// Sets the local position rather than the world one, and returns the same object so calls can
	/// nest, as in At(New(...), x, y).transform.
	/// </summary>
	static GameObject At(GameObject go, float x, float y, float z = 0f) {
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Shared parent for effects, null until Menu assigns it; an Effect call made before that would
	/// put the particle system at the root.
	/// </summary>
	static Transform effects;
	static ParticleSystem Effect(string name) { return With<ParticleSystem>(name, effects); }
	/// <summary>
	/// A bare texture that carries only a name.
	/// </summary>
	static Texture Tex(string name) { return new Texture { name = name }; }

	static void Splash() {
		SplashScreen splash = With<SplashScreen>("SplashScreen");
		// LogoPanel shows "Chained" through its child label LogoPanelText.
		splash.LogoPanel = Panel<TweenAlpha>("LogoPanel", splash.transform, "Chained");
		splash.FlashEffect = With<ParticleSystem>("FlashEffect", splash.transform);
	}

	// One cube prefab a block type, an emitter prefab, and three level prefabs of one row of emitters.
	static GameObject[] Levels() {
		GameObject[] cubes = new GameObject[4];
		for (int i = 0; i < cubes.Length; i++) {
			cubes[i] = New("Cube" + i);
			cubes[i].AddComponent<Block>();
			cubes[i].AddComponent<Collider>();
			// The same shake settings as the offer cube in Decorations: RotSpeed 10, ShakeLength
			// 0.3, ShakeDelay 0.05.
			ShakeCube shake = cubes[i].AddComponent<ShakeCube>();
			shake.RotSpeed = 10f;
			shake.ShakeLength = 0.3f;
			shake.ShakeDelay = 0.05f;
			Player.MakeAsset(cubes[i]);
		}
		BlockEmitter emitter = With<BlockEmitter>("Emitter");
		emitter.CubePrefabs = cubes;
		// Starts with no blocks; with an empty MyBlocks, Block.CheckSlot's bounds check rejects
		// every index, so no neighbours are found.
		emitter.MyBlocks = new Block[0];
		emitter.EmitDirection = new Vector3(0f, -1f, 0f);
		// SlotSpacing 1 is equal to the GridSpacing of 1 that Menu gives the grid.
		emitter.SlotSpacing = 1f;
		emitter.UpdateRate = 0.1f;
		Player.MakeAsset(emitter.gameObject);

		GameObject[] levels = new GameObject[3];
		for (int i = 0; i < levels.Length; i++) {
			LevelBase level = With<LevelBase>("Level0" + (i + 1));
			level.ID = "Level0" + (i + 1);
			level.GoalName = "Goal" + (i + 1);
			// For i = 0, 1, 2 this gives TimeLimit 120, 90, 60; MoveLimit 30, 25, 20; Goal 500,
			// 1000, 1500; Seed 11, 12, 13; ID Level01 to Level03; GoalName Goal1 to Goal3.
			level.TimeLimit = 120f - 30f * i;
			level.MoveLimit = 30 - 5 * i;
			level.Goal = 500 * (i + 1);
			level.Seed = 11 + i;
			level.UpdateRate = 0.1f;
			// The chained assignment sets all three distances to 10.
			level.InitialDistance = level.MinDistance = level.MaxDistance = 10f;
			// CamTarget is placed 3.5 below the level's origin, the same y that Menu gives the
			// main camera at (0, -3.5, -10).
			level.CamTarget = At(New("CamTarget", level.transform), 0f, -3.5f).transform;
			EmitterGroup group = With<EmitterGroup>("EmitterGroup", level.transform);
			group.EmitterPrefab = emitter.gameObject;
			// A 5 by 1 grid of emitters with 6 slots each. Spacing 1 matches GridSpacing, the
			// distance Block.CheckBlock uses to pick neighbouring emitters.
			group.GridSizeX = 5;
			group.GridSizeZ = 1;
			group.Slots = 6;
			group.Spacing = 1f;
			// EmitterGroupArray is added to rather than assigned, so a new LevelBase must already
			// hold a list.
			level.EmitterGroupArray.Add(group);
			Player.MakeAsset(level.gameObject);
			levels[i] = level.gameObject;
		}
		return levels;
	}

	static void Menu() {
		// Order matters here: effects is set before the first Effect call, and grid.Levels is
		// filled before the goal-label loop reads it.
		PlayerData data = With<PlayerData>("PlayerData");
		GameObject camera = At(New("MainCamera"), 0f, -3.5f, -10f);
		// "MainCamera" is the tag that Unity's Camera.main looks up.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<TBOrbit>();
		camera.AddComponent<_CameraShake>();
		effects = New("Effects").transform;

		GridManagement grid = With<GridManagement>("GridManagement");
		GameObject gridObj = grid.gameObject;
		grid.Levels = Levels();
		grid.LevelPlayTex = Tex("Play");
		grid.LevelLockedTex = Tex("Locked");
		// Four skills need 10, 20, 30 and 40 blocks and have a 1-second cooldown each;
		// CurrentSkillCoolDownTime starts at zero for all four.
		grid.SkillBlocksRequired = new[] { 10, 20, 30, 40 };
		grid.SkillCoolDownRequired = new[] { 1f, 1f, 1f, 1f };
		grid.CurrentSkillCoolDownTime = new float[4];
		grid.PowerbarsCurrent = new float[2];
		// Two power bars with a maximum of 40 each. The stops at 25%, 50%, 75% and 100% of 40 come
		// to 10, 20, 30 and 40, the same numbers as SkillBlocksRequired.
		grid.PowerbarsMax = new[] { 40f, 40f };
		grid.PowerbarSkillStops = new[] { 0.25f, 0.5f, 0.75f, 1f };
		grid.PowerbarCurrentSkillStop = new int[2];
		grid.PowerbarMats = new Material[2];
		// Block.Charge compares a random draw from 0 to 1 against WordChance, so about three
		// matches in ten show a word.
		grid.WordChance = 0.3f;
		grid.MegaExplosionRadius = 1.5f;
		grid.MegaChargeTime = 5f;
		// Block.UpdateBlock explodes a charged block once its ChargeTime reaches this 0.3.
		// CubeSpeed 0.8 is the share of the remaining gap that Block.UpdatePosition closes on each
		// call: a 1-unit gap shrinks to 0.2, then to 0.04.
		grid.BlockRemoveRate = 0.3f;
		grid.GridSpacing = 1f;
		grid.PointMultiplier = 1;
		grid.PointMultiplierRate = 2f;
		grid.CubeSpeed = 0.8f;
		grid.TouchLength = 0.2f;
		grid.MultiplierMinFontSize = 30;
		grid.MultiplierMaxFontSize = 40;
		// The pulse rises from 0 to 1 at t 0.5 and falls back to 0 at t 1; the stub curve gives
		// 0.5 at t 0.25.
		grid.MultiplierPulseCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		grid.ExploSystem = Effect("Explosion");
		grid.ChargedExploSystem = Effect("ChargedExplosion");
		grid.MultiplierResetEffect = Effect("MultiplierReset");
		// Only the swipe trail starts inactive; the other effects are created active under
		// effects.
		grid.Skill03SwipeSystem = With<ParticleSystem>("SwipeTrail", effects, false);
		grid.Skill03LineRenderer = With<LineRenderer>("SliceLine", effects);
		grid.LightningBolt = With<FireLightning>("LightningBolt", effects);
		// Each weapon's LineRenderer sits on the weapon's own object and is assigned to its Bolt.
		grid.LightningBolt.Bolt = grid.LightningBolt.gameObject.AddComponent<LineRenderer>();
		grid.LightningBolt.FireLength = 0.3f;
		grid.LaserBeam = With<FireBeam>("LaserBeam", effects);
		grid.LaserBeam.Bolt = grid.LaserBeam.gameObject.AddComponent<LineRenderer>();
		grid.LaserBeam.DischargeRate = 0.3f;
		grid.LightningSheet = With<AnimateLightningSheet>("LightningSheet", effects);

		Transform ui = New("UI").transform;
		// No text is passed, so MenuPanel gets no text child; its title label and TitleShake are
		// added separately.
		grid.MenuPanel = Panel<TweenAlpha>("MenuPanel", ui);
		Transform menu = grid.MenuPanel.transform;
		TitleShake title = grid.MenuPanel.gameObject.AddComponent<TitleShake>();
		title.Title = Label("Title", menu, "Chained").gameObject;
		title.Effect = Effect("TitleExplosion");
		grid.LevelLabel = Label("LevelLabel", menu, "");
		grid.PlayButton = With<UITexture>("PlayButton", menu);
		grid.TurnsLabel = Label("TurnsLabel", menu, "");
		// Two slots: the menu label now, and the game-over label, which fills index 1 later.
		grid.MyBestScore = new[] { Label("MyBestScore", menu, ""), null };
		grid.MyRank = Label("MyRank", menu, "");
		grid.TopScores = new UILabel[5];
		// Five labels, named TopScore1 to TopScore5.
		for (int i = 0; i < 5; i++) grid.TopScores[i] = Label("TopScore" + (i + 1), menu, "");
		grid.DidUnlockUI = With<TweenScale>("DidUnlockUI", menu).gameObject;
		Label("DidUnlockText", grid.DidUnlockUI.transform, "New Level Unlocked!");
		data.RefreshArrows = New("RefreshArrows", menu);
		data.RefreshScoresLabel = Label("RefreshScoresLabel", menu, "");
		// Both Google dialogs start hidden. The sign-in dialog's CloseDialog points at
		// PlayerData's GoogleSignIn with DoCallback on, while the connecting dialog's CloseDialog
		// gets no receiver.
		data.GoogleSignInDialog = Label("GoogleSignInDialog", ui, "Sign in to Google Play?", false).gameObject;
		CloseDialog signIn = data.GoogleSignInDialog.AddComponent<CloseDialog>();
		signIn.Receiver = data.gameObject;
		signIn.Function = "GoogleSignIn";
		signIn.DoCallback = true;
		data.GoogleConnectingDialog = Label("GoogleConnectingDialog", ui, "Connecting...", false).gameObject;
		data.GoogleConnectingDialog.AddComponent<CloseDialog>();

		ReplenishPlays plays = With<ReplenishPlays>("ReplenishPlays");
		plays.m_RegenRate = 300;
		plays.m_NumRewarded = 1;
		plays.m_NewTurnTimeLabel = Label("NewTurnTimeLabel", menu, "");

		UIPanel scorePanel = Panel<TweenPosition>("ScorePanel", ui);
		grid.ScorePanel = scorePanel;
		grid.ScoreLabel = Label("ScoreLabel", scorePanel.transform, "0");
		grid.MultiplierLabel = Label("MultiplierLabel", scorePanel.transform, "x 1");
		grid.MultiplierLabelGlow = With<UITexture>("MultiplierLabelGlow", scorePanel.transform);
		UIPanel timePanel = Panel<TweenPosition>("TimePanel", ui);
		grid.TimeLabel = Label("TimeLabel", timePanel.transform, "");
		grid.TimeTween = grid.TimeLabel.gameObject.AddComponent<TweenScale>();
		grid.RunLengthLabel = Label("MovesLabel", timePanel.transform, "");
		grid.MoveEffect = grid.RunLengthLabel.gameObject.AddComponent<TweenScale>();
		grid.GoalPanel = Panel<TweenPosition>("GoalPanel", ui);
		// Adds one hidden goal label per level prefab, named by its GoalName: Goal1 reads "Goal:
		// 500", Goal2 "Goal: 1000" and Goal3 "Goal: 1500".
		for (int i = 0; i < grid.Levels.Length; i++) {
			LevelBase level = grid.Levels[i].GetComponent<LevelBase>();
			Label(level.GoalName, grid.GoalPanel.transform, "Goal: " + level.Goal, false);
		}
		// Score, time and goal panels are grouped as the in-game panels.
		grid.InGamePanels = new[] { scorePanel, timePanel, grid.GoalPanel };

		grid.PowerbarPanels = new UIPanel[2];
		grid.Powerbars = new GameObject[2];
		grid.SkillDots01 = new GameObject[4];
		grid.SkillActive01 = new GameObject[4];
		grid.SkillDots02 = new GameObject[4];
		grid.SkillActive02 = new GameObject[4];
		string[] skills = { "Lightning", "Mega Charge", "Slice", "Blast" };
		// p 0 and 1 build Powerbar1Panel and Powerbar2Panel, each filling its own dots and actives
		// arrays.
		for (int p = 0; p < 2; p++) {
			grid.PowerbarPanels[p] = Panel<TweenPosition>("Powerbar" + (p + 1) + "Panel", ui);
			Transform bar = grid.PowerbarPanels[p].transform;
			grid.Powerbars[p] = With<Renderer>("Powerbar" + (p + 1), bar).gameObject;
			GameObject[] dots = p == 0 ? grid.SkillDots01 : grid.SkillDots02;
			GameObject[] actives = p == 0 ? grid.SkillActive01 : grid.SkillActive02;
			for (int i = 0; i < 4; i++) {
				// Numbers the eight buttons 1 to 8, with bar 1 holding 1 to 4 and bar 2 holding 5
				// to 8. For example, p 1 and i 2 give 7: Skill7, labelled "Slice".
				int value = p * 4 + i + 1;
				SkillButton button = With<SkillButton>("Skill" + value, bar, false);
				// Each button is set to send UseSkill with its Value to the GridManagement object;
				// all of them start inactive.
				button.Reciever = gridObj;
				button.FunctionName = "UseSkill";
				button.Value = value;
				button.DefaultScale = Vector3.one;
				button.LargeScale = Vector3.one * 1.2f;
				button.TweenRate = 0.5f;
				// skills[i] repeats for each bar, so Skill1 and Skill5 are both "Lightning".
				button.gameObject.AddComponent<UILabel>().text = skills[i];
				dots[i] = button.gameObject;
				actives[i] = New("Skill" + value + "Active", bar, false);
			}
		}
		grid.Power01Hint = Label("Power01Hint", ui, "Tap a block to strike it with lightning").gameObject;
		grid.Power02Hint = Label("Power02Hint", ui, "Mega charge: matches blast their neighbours").gameObject;
		grid.Power03Hint = Label("Power03Hint", ui, "Draw a line across the blocks to slice them").gameObject;
		grid.Power04Hint = Label("Power04Hint", ui, "The whole grid is charged!").gameObject;

		grid.PausePanel = Panel<TweenScale>("PausePanel", ui, "Paused");
		grid.BufferingVideoPanel = Panel<TweenScale>("BufferingVideoPanel", ui, "Loading video...");
		grid.GameOverTitle = Panel<TweenAlpha>("GameOverTitle", ui);
		grid.GameOverTitle.gameObject.AddComponent<TweenPosition>();
		// The game-over title holds three children: the "Game Over" label, a goal-complete banner
		// and a level-unlocked banner.
		grid.GameOverLabel = Label("GameOverLabel", grid.GameOverTitle.transform, "Game Over").gameObject;
		grid.GoalCompleteUI = With<TweenPosition>("GoalCompleteUI", grid.GameOverTitle.transform).gameObject;
		Label("GoalCompleteText", grid.GoalCompleteUI.transform, "Goal Complete!");
		grid.CompleteUI = With<TweenScale>("CompleteUI", grid.GameOverTitle.transform).gameObject;
		Label("CompleteText", grid.CompleteUI.transform, "Next Level Unlocked!");
		grid.GameOverPanel = Panel<TweenScale>("GameOverPanel", ui);
		Transform over = grid.GameOverPanel.transform;
		grid.YourScore = Label("YourScore", over, "");
		// Fills the second MyBestScore slot that was left null when the menu was built.
		grid.MyBestScore[1] = Label("MyBestScoreOver", over, "");
		grid.NewPersonalBest = With<TweenScale>("NewPersonalBest", over).gameObject;
		Label("NewPersonalBestText", grid.NewPersonalBest.transform, "New Personal Best!");
		grid.ShareScreenShot = With<TweenPosition>("ShareScreenShot", over).gameObject;
		// ShareScore's UITextCopyOther links its own label (Me) to the in-game ScoreLabel (Hook).
		UITextCopyOther share = Label("ShareScore", grid.ShareScreenShot.transform, "").gameObject.AddComponent<UITextCopyOther>();
		share.Me = share.GetComponent<UILabel>();
		share.Hook = grid.ScoreLabel;
		grid.GameOverMenuBar = Label("GameOverMenuBar", over, "Menu | Replay").gameObject;
		// ScreenShotGUI starts inactive and holds a Frame child with a Score label.
		grid.ScreenShotGUI = New("ScreenShotGUI", ui, false);
		Label("Score", New("Frame", grid.ScreenShotGUI.transform).transform, "");

		Messenger messenger = With<Messenger>("Messenger", ui);
		messenger.LabelName = "Label";
		messenger.MessageBox = Panel<TweenScale>("MessageBox", ui).gameObject;
		// MessageBox is hidden before its child is added; that child's name, "Label", matches
		// LabelName.
		messenger.MessageBox.SetActive(false);
		messenger.MessageBox.AddComponent<CloseMessenger>();
		Label("Label", messenger.MessageBox.transform, "");
		messenger.HintPanel = Panel<TweenScale>("HintPanel", ui);
		messenger.HintPanel.gameObject.AddComponent<CloseHint>().DisplayTime = 3f;
		messenger.HintText = Label("HintText", messenger.HintPanel.transform, "");
		messenger.MessageBanner = Label("MessageBanner", ui, "");

		PurchaseAppScreen store = With<PurchaseAppScreen>("PurchaseAppScreen", ui);
		store.UnlockLevelPanel = Panel<TweenScale>("UnlockLevelPanel", ui, "Beat the last level's goal to unlock this one");
		store.NoTurnsPanel = Panel<TweenScale>("NoTurnsPanel", ui, "No plays left");
		store.Store = Panel<TweenScale>("Store", ui, "Store");
		store.FlashEffect = Effect("StoreFlash");
		// The single store item sells SKU plays_10.
		Label("StoreItem", store.Store.transform, "10 Plays").gameObject.AddComponent<PurchaseStoreItem>().ItemSKU = "plays_10";

		WordController words = With<WordController>("Words", ui);
		words.m_WordColors = new[] { new Color(1f, 0.3f, 0.3f), new Color(0.3f, 1f, 0.3f), new Color(0.3f, 0.5f, 1f) };
		words.m_DisplayLength = 2f;
		words.m_DriftSpeed = 20f;
		words.m_PopEffect = Effect("WordPop");
		words.m_FlashEffect = Effect("WordFlash");
		// Four hidden templates are made under Words. "30Seconds" goes into m_MessagePrefabs with
		// the text "30 Seconds!", and the other three go into m_WordPrefabs as "Great!",
		// "Awesome!" and "Chain!".
		foreach (string word in new[] { "Great", "Awesome", "Chain", "30Seconds" }) {
			GameObject template = New(word, words.transform, false);
			template.AddComponent<DestroyWord>();
			template.AddComponent<UISprite>().color = Color.yellow;
			Label("Text", template.transform, word == "30Seconds" ? "30 Seconds!" : word + "!");
			(word == "30Seconds" ? words.m_MessagePrefabs : words.m_WordPrefabs).Add(template);
		}

		InstructionController help = With<InstructionController>("Instructions", ui);
		help.InstructionPanel = Panel<TweenScale>("InstructionPanel", ui, "Tap two or more touching blocks of one colour to chain them");
		help.FlashEffect = Effect("InstructionFlash");
		help.DustEffect = Effect("InstructionDust");
		help.InstructionBlock = New("InstructionBlock", ui);
		help.OrigScale = Vector3.one;
		help.ExplodeScale = Vector3.one * 2f;
		help.ShakeSpeed = 20f;

		TutorialController tutorial = With<TutorialController>("Tutorial", ui);
		tutorial.gameObject.AddComponent<Tutorial01>();
		tutorial.gameObject.AddComponent<Tutorial02>();
		// Each tutorial hint is an active label built by Hint.
		tutorial.DragTrackObj = Hint("DragHint", ui, "Swipe a block to swap it with its neighbour");
		tutorial.MultiHintObj = Hint("MultiHint", ui, "Keep chaining to grow the multiplier");
		tutorial.TimerHintObj = Hint("TimerHint", ui, "Hurry, time is running out");
		tutorial.MoveHintObj = Hint("MoveHint", ui, "Each chain spends a move");
		tutorial.SkillHint = Hint("SkillHint", ui, "Points fill your power bars");
		tutorial.Power01Obj = Hint("Power01Tutorial", ui, "A skill is ready: tap its dot");
		tutorial.Power02Obj = Hint("Power02Tutorial", ui, "Skills cool down after use");

		// The UI camera and its controls sit around x 1000, away from the game area: Joystick at
		// (993, -3), PauseButton at (1007, 4) and the offer cube at (1007, -4).
		GameObject uiCamera = At(New("UICamera"), 1000f, 0f, -10f);
		TouchManagement touch = With<TouchManagement>("TouchManagement");
		touch.UICam = uiCamera.AddComponent<Camera>();
		touch.JoystickCollider = At(New("Joystick"), 993f, -3f).AddComponent<Collider>();
		touch.JoystickCollider.radius = 1f;
		// 1 << 8 is 256, which selects only layer 8; the pause button and the offer cube are
		// placed on layer 8 to match.
		touch.mask = 1 << 8;
		GameObject pause = At(New("PauseButton"), 1007f, 4f);
		pause.layer = 8;
		pause.AddComponent<Collider>();

		With<TapjoySample>("Tapjoy");
		Decorations(grid, gridObj, ui);
	}

	/// <summary>
	/// Builds an active label that carries a CloseHint with a 3-second DisplayTime, the same as the
	/// HintPanel's.
	/// </summary>
	static GameObject Hint(string name, Transform parent, string text) {
		UILabel label = Label(name, parent, text);
		label.gameObject.AddComponent<CloseHint>().DisplayTime = 3f;
		return label.gameObject;
	}

	/// <summary>
	/// Called last from Menu. The clouds and the UI light are the objects listed in
	/// grid.NonScreenShotGUI.
	/// </summary>
	static void Decorations(GridManagement grid, GameObject gridObj, Transform ui) {
		GameObject clouds = New("Clouds");
		clouds.AddComponent<RotateClouds>().SwitchSpeed = 5f;
		With<RotateCubeLoadingScreen>("LoadingCube");
		RotateOverTime sun = With<RotateOverTime>("Sun");
		sun.Speed = 10f;
		sun.Vec = Vector3.up;
		RotateObject gear = With<RotateObject>("Gear");
		gear.Speed = 30f;
		gear.Angle = Vector3.forward;
		MoveUILight light = With<MoveUILight>("UILight", ui);
		light.Pos01 = new Vector3(0f, 0f, -20f);
		light.Pos02 = new Vector3(0f, 0f, 20f);
		light.Speed = 2f;
		grid.NonScreenShotGUI = new[] { clouds, light.gameObject };
		UITextureAnimate logo = With<UITextureAnimate>("Logo", ui);
		logo.gameObject.AddComponent<UITexture>();
		// Three placeholder frames, played at 10 frames per second with LoopCount 1000.
		logo.mSpriteNames.AddRange(new[] { Tex("Logo0"), Tex("Logo1"), Tex("Logo2") });
		logo.LoopCount = 1000;
		logo.mFPS = 10;
		With<DestroyAfter>("Sparkle", ui).DeathTime = 2f;

		UICubeControl cube = With<UICubeControl>("OfferCube", ui);
		At(cube.gameObject, 1007f, -4f).layer = 8;
		cube.gameObject.AddComponent<Collider>();
		cube.AmountLabel = Label("OfferCubeAmount", ui, "");
		// ChargeEffect is a one-element array holding a glow child of the cube.
		cube.ChargeEffect = new[] { New("OfferCubeGlow", cube.transform) };
		cube.ChargeScale = Vector3.one;
		cube.DischargeAmount = 10;
		cube.ActivePos = At(New("OfferCubeActive", ui), 1000f, 0f).transform;
		cube.DropSpeed = 5f;
		cube.RotSpeed = 10f;
		cube.ShakeLength = 0.3f;
		cube.ShakeDelay = 0.05f;
		// The offer cube is set to send BeginOffer to the GridManagement object.
		cube.SendObject = gridObj;
		cube.FunctionName = "BeginOffer";

		Label("InviteFriends", ui, "Invite friends").gameObject.AddComponent<TrackFriendInvitesFacebook>().MaxAttempts = 3;
		With<FacebookController>("Facebook");
	}
}
