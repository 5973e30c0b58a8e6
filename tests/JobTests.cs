/*
 * Plays the game end to end, one scenario per test. Each test inherits Play's constructor, so it
 * starts from an empty prefs file and the Splash scene. It then feeds text commands through
 * Game.Do and lets time pass with wait. It checks both the text that look returns and the state of
 * GridManagement and the other singletons. "wait 1.3" reaches the level menu, and Round goes on to
 * a settled grid.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of JOBS.md, each run the way the example runs the game.
public class JobTests : Play {
	[Fact]
	public void Start_SplashLoadsMenuThatOpensOnLevelOne() {
		// Half a second in, the splash object is gone and all three levels are loaded. No level is
		// current until the menu opens 0.8 s later on Level01.
		Do("wait 0.5");
		Assert.Null(Game.Find("SplashScreen"));
		Assert.Equal(3, PlayerData.MyInstance.Levels.Count);
		Assert.Null(Grid.CurrentLevel);
		string menu = Do("wait 0.8", "look");
		Assert.Contains("panels: MenuPanel", menu);
		Assert.Contains("LevelLabel: Level - 1", menu);
		Assert.Equal("Level01", Grid.CurrentLevel.ID);
	}

	[Fact]
	public void LevelMenu_ShowsLevelPlaysAndScoresAndWrapsRound() {
		// Labels with newlines read back with " / ", so the plays label holding 50000 over "Plays"
		// shows "50000 / Plays".
		string menu = Do("wait 1.3", "look");
		Assert.Contains("PlayButton: [Play]", menu);
		Assert.Contains("TurnsLabel: 50000 / Plays", menu);
		// With three levels, scrolling left from the first wraps round to the third. That level is
		// locked and so shows no plays label.
		menu = Do("send GridManagement ScrollLeft", "look");
		Assert.Contains("LevelLabel: Level - 3", menu);
		Assert.Contains("PlayButton: [Locked]", menu);
		Assert.DoesNotContain("TurnsLabel", menu);
		Assert.Contains("LevelLabel: Level - 1", Do("send GridManagement ScrollRight", "look"));
		// The level's blocks are not built 0.4 s after the scroll back, but all 30 are by 0.6 s.
		// The best-score labels follow 1.5 s later, showing 0 while no scores are saved.
		Do("wait 0.4");
		Assert.False(Grid.CurrentLevel.isBuilt);
		Do("wait 0.2");
		Assert.Equal(30, Grid.CurrentLevel.GetBlocks().Count);
		Assert.DoesNotContain("Personal Best", Do("look"));
		menu = Do("wait 1.5", "look");
		Assert.Contains("MyBestScore: Personal Best: / 0", menu);
		Assert.Contains("MyRank: Global Rank: / 0", menu);
		Assert.Contains("TopScore5: 0", menu);
	}

	[Fact]
	public void Begin_SpendsAPlayAndBuildsTheRound() {
		// Begin spends one of the 50000 plays at once. It writes the count to the prefs file named
		// by CHAINED_PREFS as a T, a tab and 49999.
		Do("wait 1.3", "send GridManagement Begin", "wait 0.1");
		Assert.Equal(49999, Grid.Turns);
		Assert.Contains("T\t49999", File.ReadAllText(Environment.GetEnvironmentVariable("CHAINED_PREFS")));
		Assert.Null(Game.Find("Title"));
		// Two seconds on, the round's panels are up with a goal of 500 and 30 moves, and the clock
		// has already begun counting down.
		string round = Do("wait 2", "look");
		Assert.Contains("panels: ScorePanel, TimePanel, GoalPanel, Powerbar1Panel, Powerbar2Panel", round);
		Assert.Contains("Goal1: Goal: 500", round);
		Assert.Contains("TimeLabel: 01:59", round);
		Assert.Contains("MovesLabel: 30", round);
		Assert.Equal(30, Grid.CurrentLevel.GetBlocks().Count(b => b != null));
		Assert.True(Grid.IsPlaying);
		// With the first level's seed set to 0, two rounds restarted through OpenMenu and Begin
		// still deal different grids.
		Grid.Levels[0].GetComponent<LevelBase>().Seed = 0;
		string[] grids = new string[2];
		for (int i = 0; i < 2; i++) {
			Do("send GridManagement OpenMenu", "send GridManagement Begin", "wait 2.1");
			grids[i] = string.Join(",", Grid.CurrentLevel.GetBlocks().Select(b => b.MyType));
		}
		Assert.NotEqual(grids[0], grids[1]);
	}

	[Fact]
	public void TapBlock_ChargesItsGroupWhichExplodesForPoints() {
		Round();
		Distinct();
		// Only the two blocks set to 7 match, so the lone block below them has no partner.
		BlockEmitter column = Columns[2];
		Block lone = column.MyBlocks[5], paired = column.MyBlocks[3], partner = column.MyBlocks[4];
		paired.MyType = partner.MyType = 7;
		// Tapping a block with no match charges nothing and costs no move. Tapping one of the pair
		// charges both, shakes them and spends one of the 30 moves.
		Tap(lone);
		Do("wait 0.1");
		Assert.False(lone.IsCharged);
		Assert.Equal(30, Grid.MoveCount);
		Tap(paired);
		Do("wait 0.1");
		Assert.True(paired.IsCharged && partner.IsCharged);
		Assert.True(paired.GetComponent<ShakeCube>().IsShaking);
		Assert.Equal(29, Grid.MoveCount);
		// Within 0.4 s more the pair is destroyed, so Unity's null check passes, for 30 points and
		// a multiplier of 3. After 3 s the column is full again.
		Do("wait 0.4");
		Assert.True(paired == null && partner == null);
		Assert.Equal(30, Grid.Score);
		Assert.Equal(3, Grid.PointMultiplier);
		Do("wait 3");
		Assert.All(column.MyBlocks, b => Assert.True(b != null));
	}

	[Fact]
	public void Swipe_SwapsABlockWithItsNeighbour() {
		Round();
		BlockEmitter left = Grid.CurrentLevel.EmitterArray[0], right = Grid.CurrentLevel.EmitterArray[1];
		Block a = left.MyBlocks[5], b = right.MyBlocks[5], above = left.MyBlocks[4];
		// The tail carries its own leading space because Tap appends it straight after the
		// coordinates. The swap is done before any time passes, and the moved block is reparented
		// to its new column.
		Tap(a, "swipe", " right");
		Assert.Same(b, left.MyBlocks[5]);
		Assert.Same(a, right.MyBlocks[5]);
		Assert.Same(right.transform, a.transform.parent);
		Do("wait 1");
		// A swipe down on the block above swaps within the column, so it and the block below trade
		// places.
		Tap(above, "swipe", " down");
		Assert.Same(above, left.MyBlocks[5]);
		Assert.Same(b, left.MyBlocks[4]);
	}

	[Fact]
	public void Multiplier_FallsBackToOneWithoutPoints() {
		Round();
		// A matched tap lifts the multiplier above 1. Twelve seconds without points bring it back
		// to 1 and clear the run.
		Tap(Find(true));
		Do("wait 1");
		Assert.True(Grid.PointMultiplier > 1);
		Assert.Contains("MultiplierLabel: x 1", Do("wait 12", "look"));
		Assert.Equal(0, Grid.RunLength);
	}

	[Fact]
	public void Skills_LightDotsThenLightningAndBlast() {
		Round();
		Assert.DoesNotContain("Skill1", Do("look"));
		// Forty in the first bar lights Skill1 and Skill4 but not Skill5, and the shown skill is
		// scaled away from one.
		Grid.PowerbarsCurrent[0] = 40;
		string bar = Do("wait 0.1", "look");
		Assert.Contains("Skill1: Lightning", bar);
		Assert.Contains("Skill4: Blast", bar);
		Assert.DoesNotContain("Skill5", bar);
		Assert.NotEqual(Vector3.one, Game.Find("Skill1").transform.localScale);
		// Lightning costs 10 of the bar and waits for a target. The tapped lone block takes 500
		// damage, the mode ends, and the block is gone within 0.5 s.
		Do("send Skill1 OnClick");
		Assert.Equal(30, Grid.PowerbarsCurrent[0]);
		Assert.Contains("Power01Hint", Do("look"));
		Block target = Find(false);
		Tap(target);
		Assert.Equal(500f, target.Damage);
		Assert.False(Grid.IsPower01);
		Do("wait 0.5");
		Assert.True(target == null);
		Grid.PowerbarsCurrent[0] = 40;
		// Blast empties the bar and within 0.6 s leaves every remaining block charged.
		Do("wait 0.1", "send Skill4 OnClick");
		Assert.Equal(0, Grid.PowerbarsCurrent[0]);
		Do("wait 0.6");
		Assert.All(Grid.CurrentLevel.GetBlocks(), b => Assert.True(b == null || b.IsCharged));
	}

	[Fact]
	public void Clock_WarnsAt30SecondsAndEndsTheRound() {
		Round();
		// From 31 s, 1.1 s later about 29.9 s remain, shown as 00:29 with the 30-second warning.
		// From 0.5 s, 0.6 s later the round is ending or over, and the score screen follows within
		// 4 s.
		Grid.GameTime = 31f;
		string late = Do("wait 1.1", "look");
		Assert.Contains("Text: 30 Seconds!", late);
		Assert.Contains("TimeLabel: 00:29", late);
		Assert.Equal(29, Grid.LastSeconds);
		Grid.GameTime = 0.5f;
		Do("wait 0.6");
		Assert.True(Grid.IsEnding || !Grid.IsPlaying);
		Assert.Contains("Your Score", Do("wait 4", "look"));
	}

	[Fact]
	public void GameOver_SavesBestAndUnlocksTheNextLevel() {
		Round();
		// A score of 600 already beats the goal of 500, and with one move left the matched tap
		// spends the last move, which ends the round.
		Grid.Score = 600;
		Grid.MoveCount = 1;
		Tap(Find(true));
		Do("wait 5");
		Assert.False(Grid.IsPlaying);
		string over = Do("look");
		Assert.Contains("YourScore: Your Score: / " + Grid.Score, over);
		Assert.True(Grid.Score > 500);
		// The best is saved with group separators ("N0") and the next level is unlocked before the
		// messages show. The messages appear about 5 s later, and OpenMenu then lands on Level 2.
		Assert.Equal(Grid.Score.ToString("N0"), PlayerPrefs.GetString("Level01:SCORE"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level02IsUnlocked"));
		over = Do("wait 5", "look");
		Assert.Contains("NewPersonalBestText: New Personal Best!", over);
		Assert.Contains("CompleteText: Next Level Unlocked!", over);
		Assert.Contains("ShareScore: " + Grid.Score.ToString("N0"), over);
		string menu = Do("send GridManagement OpenMenu", "look");
		Assert.Contains("LevelLabel: Level - 2", menu);
		Assert.Contains("PlayButton: [Play]", menu);
		Assert.Contains("DidUnlockText: New Level Unlocked!", menu);
	}

	[Fact]
	public void Pause_StopsTimeUntilResumed() {
		Round();
		Do("send GridManagement PauseGame");
		// Game time stands still while paused and drops by nearly a full second once resumed.
		float time = Grid.GameTime;
		Assert.Contains("PausePanel", Do("wait 1", "look"));
		Assert.Equal(time, Grid.GameTime);
		Do("send GridManagement UnPauseGame", "wait 1");
		Assert.DoesNotContain("PausePanel", Do("look"));
		Assert.True(Grid.GameTime < time - 0.9f);
	}

	[Fact]
	public void Instructions_OpenAndCloseOverTheMenu() {
		Do("wait 1.3", "send Instructions OpenInstructions", "wait 0.3");
		Assert.Contains("panels: InstructionPanel", Do("look"));
		Do("send Instructions CloseInstructions", "wait 0.5");
		// Half a second into closing, the instruction block is still scaled above 1.2. Another 0.6
		// s later it is back to one and the menu is shown.
		Assert.True(Game.Find("InstructionBlock").transform.localScale.x > 1.2f);
		string menu = Do("wait 0.6", "look");
		Assert.Contains("panels: MenuPanel", menu);
		Assert.DoesNotContain("InstructionPanel", menu);
		Assert.Equal(Vector3.one, Game.Find("InstructionBlock").transform.localScale);
	}

	[Fact]
	public void ReplenishPlays_CountsDownThenAddsAPlay() {
		Do("wait 1.3");
		// With no plays left the countdown starts. Back-dating its last date by 61 s shows 03:59
		// to go, and back-dating it by 300 s makes a play due.
		Grid.Turns = 0;
		ReplenishPlays plays = ReplenishPlays.MyInstance;
		Do("wait 1");
		plays.m_LastDate = DateTime.UtcNow.AddSeconds(-61);
		Assert.Contains("NewTurnTimeLabel: +1 Play in 03:59", Do("wait 1", "look"));
		plays.m_LastDate = DateTime.UtcNow.AddSeconds(-300);
		Do("wait 1");
		Assert.Equal(1, Grid.Turns);
		Assert.Contains("TurnsLabel: 1 / Plays", Do("look"));
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("LD"));
		// Quitting saves the date under en-US, and a restart under ar-SA reads it back into a new
		// instance that keeps tracking.
		InCulture("en-US", () => Application.Quit());
		InCulture("ar-SA", () => { Game.Start(); Do("wait 1.3"); });
		Assert.True(plays != ReplenishPlays.MyInstance && ReplenishPlays.MyInstance.m_IsTracking);
	}

	[Fact]
	public void Store_OpensHidesAndGrantsNothing() {
		Do("wait 1.3", "send PurchaseAppScreen OpenStore");
		Assert.Contains("StoreText: Store", Do("look"));
		// Buying grants no plays, and Hide removes every label containing Store.
		Do("send StoreItem OnClick");
		Assert.Equal(50000, Grid.Turns);
		Do("send PurchaseAppScreen Hide");
		Assert.DoesNotContain("Store", Do("look"));
	}

	[Fact]
	public void Scores_SignInDialogsAndRefreshLabel() {
		Do("wait 1.3");
		Assert.Contains("RefreshScoresLabel: Sign / In", Do("look"));
		// Refreshing while signed out opens the sign-in dialog, and closing it leaves the
		// connecting dialog. While scores load, the arrows turn and the label is hidden. Once
		// signed in, the label reads "Refresh / Scores".
		Do("send PlayerData RefreshScores");
		Assert.Contains("GoogleSignInDialog", Do("look"));
		Do("send GoogleSignInDialog Close");
		string dialogs = Do("look");
		Assert.DoesNotContain("GoogleSignInDialog", dialogs);
		Assert.Contains("GoogleConnectingDialog: Connecting...", dialogs);
		PlayerData.MyInstance.IsLoadingScores = true;
		Do("wait 0.2");
		Assert.NotEqual(Quaternion.identity.w, PlayerData.MyInstance.RefreshArrows.transform.localRotation.w);
		Assert.DoesNotContain("RefreshScoresLabel", Do("look"));
		PlayerData.MyInstance.IsLoadingScores = false;
		PlayerData.MyInstance.IsSignedIn = true;
		Assert.Contains("RefreshScoresLabel: Refresh / Scores", Do("wait 0.2", "look"));
	}

	[Fact]
	public void Messages_BannerHintBoxAndDialog() {
		Do("wait 1.3");
		// A banner shown for 1 s fades in over about 0.4 s, starts fading by 0.7 s and is gone by
		// 1.1 s.
		UILabel banner = Messenger.MyInstance.ShowMessageBanner("Hello", 1f);
		Do("wait 0.1");
		Assert.True(banner.alpha < 0.5f);
		Assert.Contains("MessageBanner: Hello", Do("wait 0.3", "look"));
		Assert.True(banner.alpha > 0.9f);
		Do("wait 0.3");
		Assert.True(banner.alpha < 0.9f);
		Assert.DoesNotContain("MessageBanner", Do("wait 0.4", "look"));
		// "Chain more" is neither int nor bool, so send passes it as one string. The hint goes
		// after 3.1 s.
		Assert.Contains("HintText: Chain more", Do("send Messenger ShowHint Chain more", "look"));
		Assert.DoesNotContain("HintText", Do("wait 3.1", "look"));
		// The second box's panel sits one depth above the first. A press destroys the box opened
		// with true and leaves the one opened with false.
		GameObject first = Messenger.MyInstance.ShowMessage("One", true), second = Messenger.MyInstance.ShowMessage("Two", false);
		Assert.Equal(first.GetComponent<UIPanel>().depth + 1, second.GetComponent<UIPanel>().depth);
		Assert.Contains("Label: Two", Do("look"));
		first.SendMessage("OnPress", false);
		second.SendMessage("OnPress", false);
		Do("wait 0.1");
		Assert.True(first == null);
		Assert.True(second.activeSelf);
	}

	[Fact]
	public void Tutorial_HintsFollowTheirThresholds() {
		Round();
		Assert.DoesNotContain("Hint", Do("look"));
		// At 44 s left and 11 in the first bar, the timer, skill and first power hints show. Then
		// 3.1 s later, the timer hint gives way to the move and second power hints.
		Grid.GameTime = 44f;
		Grid.PowerbarsCurrent[0] = 11;
		string hints = Do("wait 0.1", "look");
		Assert.Contains("TimerHint", hints);
		Assert.Contains("SkillHint", hints);
		Assert.Contains("Power01Tutorial", hints);
		Assert.DoesNotContain("MoveHint", hints);
		Assert.DoesNotContain("Power02Tutorial", hints);
		hints = Do("wait 3.1", "look");
		Assert.DoesNotContain("TimerHint", hints);
		Assert.Contains("MoveHint", hints);
		Assert.Contains("Power02Tutorial", hints);
	}

	[Fact]
	public void Words_PopOnAMatchThenBurst() {
		Round();
		Grid.WordChance = 1f;
		Tap(Find(true));
		string words = Do("wait 0.1", "look");
		// The chance goes back to 0 right after the match, so no later match adds a word. Words
		// holds four other children, so one child more means one word, and it is gone again after
		// 2.1 s.
		Grid.WordChance = 0f;
		Assert.Matches("Text: (Great|Awesome|Chain)!", words);
		Assert.Equal(1, Game.Find("Words").transform.childCount - 4);
		Do("wait 2.1");
		Assert.Equal(0, Game.Find("Words").transform.childCount - 4);
		Assert.True(WordController.MyInstance.m_PopEffect.emitted > 0);
	}

	[Fact]
	public void Exit_EscapeSavesAndQuitsFromTheExitScene() {
		// Escape opens the ExitGame scene, which quits a second later and leaves the prefs file
		// behind. After a restart, ResetPrefs quits too and leaves only the T entry with 10.
		Do("wait 1.3", "key escape", "wait 0.1");
		Assert.NotNull(Game.Find("ExitGame"));
		Assert.False(Player.HasQuit);
		Do("wait 1");
		Assert.True(Player.HasQuit);
		Assert.True(File.Exists(Environment.GetEnvironmentVariable("CHAINED_PREFS")));
		Game.Start();
		Do("wait 1.3", "send GridManagement ResetPrefs");
		Assert.True(Player.HasQuit);
		Assert.Equal("T\t10", File.ReadAllText(Environment.GetEnvironmentVariable("CHAINED_PREFS")).Trim());
	}

	[Fact]
	public void TouchFilter_KeepsJoystickAndMaskedTouchesFromTheGame() {
		Round();
		// The global filter refuses both screen points, while a tap on a block gets through and
		// starts a touch.
		Assert.Equal("touch filtered\n", Do("tap 64 96"));
		Assert.Equal("touch filtered\n", Do("tap 736 432"));
		Assert.Equal(string.Empty, Tap(Find(true)));
		Assert.True(Grid.TouchBegan);
	}

	[Fact]
	public void Effects_RunOverFrames() {
		Do("wait 1.3");
		string[] turning = { "Clouds", "LoadingCube", "Sun", "Gear", "UILight" };
		// By 0.5 s each of the five objects has turned and the logo has moved to another frame.
		Quaternion[] before = turning.Select(n => Game.Find(n).transform.localRotation).ToArray();
		UITexture logo = Game.Find("Logo").GetComponent<UITexture>();
		Texture frame = logo.material.mainTexture;
		Do("wait 0.2");
		Assert.NotSame(frame, logo.material.mainTexture);
		Do("wait 0.3");
		for (int i = 0; i < turning.Length; i++) Assert.NotEqual(before[i].w, Game.Find(turning[i]).transform.localRotation.w);
		// Both bolts are on 0.1 s after firing and off by 0.6 s.
		Grid.LightningBolt.Fire(Vector3.one);
		Grid.LaserBeam.Fire(Vector3.one);
		Do("wait 0.1");
		Assert.True(Grid.LightningBolt.Bolt.enabled && Grid.LaserBeam.Bolt.enabled);
		Do("wait 0.5");
		Assert.False(Grid.LightningBolt.Bolt.enabled || Grid.LaserBeam.Bolt.enabled);
		Assert.Null(Game.Find("Sparkle"));
		Assert.Contains("OfferCubeAmount: 0/10", Do("look"));
		// Ten points fill the offer cube, and a click on it then activates it.
		Assert.Contains("OfferCubeAmount: Tap Me!", Do("send OfferCube AddPoint 10", "wait 0.1", "look"));
		Do("send OfferCube OnClick");
		Assert.True(Game.Find("OfferCube").GetComponent<UICubeControl>().IsActive);
		// Four invites make the invite object switch itself off when enabled again.
		PlayerData.MyInstance.TimesInvited = 4;
		GameObject invite = Game.Find("InviteFriends");
		invite.SetActive(false);
		invite.SetActive(true);
		Assert.False(invite.activeSelf);
	}
}
