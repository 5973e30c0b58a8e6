/*
 * Checks the rules beneath the scenarios by calling blocks, levels, PlayerData and LevelStats
 * directly. Each test starts, as the scenarios do, from an empty prefs file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, run in the example's scene.
public class RuleTests : Play {
	[Fact]
	public void Charge_NeedsTheWholeGroupAndLagsEachLaterBlock() {
		Round();
		Distinct();
		// The group is the block, the one beside it and the one above that. The diagonal block
		// touches none of them by a side.
		Block a = Columns[0].MyBlocks[5], beside = Columns[1].MyBlocks[5], above = Columns[1].MyBlocks[4], diagonal = Columns[2].MyBlocks[3];
		a.MyType = beside.MyType = above.MyType = diagonal.MyType = 7;
		// Asking for a group of 4 fails and charges nothing. Asking for 3 charges all three, each
		// later block starting 0.1 s further back: 0, -0.1, -0.2.
		Assert.False(a.Charge(4));
		Assert.False(a.IsCharged || beside.IsCharged || above.IsCharged);
		Assert.True(a.Charge(3));
		Assert.Equal(new[] { 0f, -0.1f, -0.2f }, new[] { a, beside, above }.Select(b => (float)System.Math.Round(b.ChargeTime, 3)));
		Assert.False(diagonal.IsCharged);
	}

	[Fact]
	public void Landing_AgainstItsOwnTypeSetsOffAChain() {
		Round();
		Distinct();
		BlockEmitter column = Columns[2];
		Block falling = column.MyBlocks[2], floor = column.MyBlocks[4];
		falling.MyType = floor.MyType = 7;
		// Removing block 3 at once lets block 2 fall into its place within 0.2 s. Landing on block
		// 4 of its own type charges both, while the block that takes slot 2 stays uncharged.
		Object.DestroyImmediate(column.MyBlocks[3].gameObject);
		Do("wait 0.2");
		Assert.Same(falling, column.MyBlocks[3]);
		Assert.True(falling.IsCharged && floor.IsCharged);
		Assert.False(column.MyBlocks[2].IsCharged);
	}

	[Fact]
	public void Unlock_FirstLevelAlwaysOthersOnlyOnceSaved() {
		Do("wait 1.3");
		PlayerPrefs.SetInt("Level01IsUnlocked", 0);
		Grid.CurrentLevel.LoadData();
		Assert.False(Grid.CurrentLevel.IsLocked);
		// A saved 0 leaves the first level open, but the second stays locked until an unlocked
		// state is saved for it. Scrolling away and back reloads that state, and a saved lock
		// reloads as locked.
		Do("send GridManagement ScrollRight");
		Assert.True(Grid.CurrentLevel.IsLocked);
		Grid.CurrentLevel.IsLocked = false;
		Grid.CurrentLevel.SaveData();
		Do("send GridManagement ScrollRight", "send GridManagement ScrollLeft");
		Assert.False(Grid.CurrentLevel.IsLocked);
		Grid.CurrentLevel.IsLocked = true;
		Grid.CurrentLevel.SaveData();
		Grid.CurrentLevel.LoadData();
		Assert.True(Grid.CurrentLevel.IsLocked);
	}

	[Fact]
	public void Scores_KeepTheHigherFormattedAndReadBack() {
		Do("wait 1.3");
		PlayerData data = PlayerData.MyInstance;
		// Only a higher score replaces the saved one. It is stored as "1,234" and read back as
		// 1234, and an unknown level reads 0.
		data.SubmitScore("Level01", 1234);
		data.SubmitScore("Level01", 900);
		Assert.Equal("1,234", PlayerPrefs.GetString("Level01:SCORE"));
		Assert.Equal(1234, data.GetTopScore("Level01"));
		Assert.Equal(0, data.GetTopScore("Nowhere"));
		// Under de-DE, a saved 2345 still reads back as 2345 after a lower score.
		InCulture("de-DE", () => { data.SubmitScore("Level02", 2345); data.SubmitScore("Level02", 10); });
		Assert.Equal(2345, data.GetTopScore("Level02"));
		// A score that is not a number, such as Loading, or that is empty reads as -1.
		data.GetLevelStats("Level02").Score = "Loading";
		data.GetLevelStats("Level03").Score = string.Empty;
		Assert.Equal(-1, data.GetTopScore("Level02"));
		Assert.Equal(-1, data.GetTopScore("Level03"));
		// Score, rank and all five top scores survive a save and load under the same ID.
		LevelStats stats = new LevelStats { ID = "X", Score = "5", Rank = "3", TopScores = new[] { "9", "8", "7", "6", "5" } };
		stats.SaveData();
		LevelStats loaded = new LevelStats { ID = "X", TopScores = new string[5] };
		loaded.LoadData();
		Assert.Equal(("5", "3"), (loaded.Score, loaded.Rank));
		Assert.Equal(stats.TopScores, loaded.TopScores);
	}

	[Fact]
	public void Begin_OnALockedLevelOrWithNoPlaysShowsAPanel() {
		// Begin on the locked second level shows the unlock panel and spends no play. With no
		// plays on the first level, it shows the no-plays panel and starts no round.
		string locked = Do("wait 1.3", "send GridManagement ScrollRight", "send GridManagement Begin", "wait 0.1", "look");
		Assert.Contains("UnlockLevelPanel", locked);
		Assert.Equal(50000, Grid.Turns);
		Grid.Turns = 0;
		string none = Do("send GridManagement ScrollLeft", "send GridManagement Begin", "wait 2.5", "look");
		Assert.Contains("panels: NoTurnsPanel", none);
		Assert.False(Grid.IsPlaying);
	}

	[Fact]
	public void Skills_SpendTheirBarMegaChargeAndSlice() {
		Round();
		Distinct();
		// Mega charge costs 20 of the first bar. With it, the tapped pair also charges the next
		// group up, and it ends within 5 s.
		Grid.PowerbarsCurrent[0] = 40;
		Do("wait 0.1", "send Skill2 OnClick", "wait 0.1");
		Assert.Equal(20f, Grid.PowerbarsCurrent[0]);
		Block tapped = Columns[2].MyBlocks[3], near = Columns[2].MyBlocks[2];
		tapped.MyType = Columns[2].MyBlocks[4].MyType = 7;
		near.MyType = Columns[2].MyBlocks[1].MyType = 8;
		Tap(tapped);
		Do("wait 0.1");
		Assert.True(tapped.IsCharged && near.IsCharged);
		Do("wait 5");
		Assert.False(Grid.IsMegaCharge);
		Grid.PowerbarsCurrent[1] = 40;
		// Slice costs 30 of the second bar and slows time to 0.2. A drag along the bottom row from
		// the first block to the fourth destroys those four or deals each at least 1000, and
		// leaves the fifth untouched. Time is back to normal after 1.3 s.
		Do("wait 0.1", "send Skill7 OnClick", "wait 0.1");
		Assert.Equal(10f, Grid.PowerbarsCurrent[1]);
		Assert.Equal(0.2f, Time.timeScale);
		Block[] row = Columns.Select(c => c.MyBlocks[5]).ToArray();
		Tap(row[0], "down");
		Tap(row[3], "move");
		Tap(row[3], "up");
		Do("wait 1.3");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(row.Take(4).All(b => b == null || b.Damage >= 1000f));
		Assert.Equal(0f, row[4].Damage);
		Grid.PowerbarsCurrent[1] = 40;
		Do("wait 0.1", "send Skill8 OnClick");
		Assert.Equal(0f, Grid.PowerbarsCurrent[1]);
	}

	[Fact]
	public void RoundEnd_WaitsForChargedBlocks() {
		Round();
		Tap(Find(true));
		Do("wait 0.1");
		// If a group is still charged when the clock runs out, the round is ending but stays
		// playing until the charged blocks finish, and it is over within 6 s.
		Grid.GameTime = 0.05f;
		Do("wait 0.1");
		Assert.True(Grid.IsEnding && Grid.IsPlaying);
		Do("wait 6");
		Assert.False(Grid.IsPlaying);
	}

	[Fact]
	public void GoalBeaten_WithoutABestOpensTheMenuOnTheNextLevel() {
		Do("wait 1.3");
		// A saved best far above the goal means no new personal best. Beating the goal still opens
		// the menu on Level 2 with the unlock message.
		PlayerData.MyInstance.SubmitScore("Level01", 99999);
		Do("send GridManagement Begin", "wait 3");
		Grid.Score = 600;
		Grid.MoveCount = 0;
		string menu = Do("wait 9", "look");
		Assert.Contains("LevelLabel: Level - 2", menu);
		Assert.Contains("DidUnlockText: New Level Unlocked!", menu);
		Assert.DoesNotContain("NewPersonalBest", menu);
	}

	[Fact]
	public void GoalBeaten_OnTheLastLevelUnlocksNothing() {
		// The third level is unlocked through prefs before the menu loads. Beating its goal keeps
		// the game on that level, unlocks nothing and shows a personal best.
		PlayerPrefs.SetInt("Level03IsUnlocked", 1);
		Do("wait 1.3", "send GridManagement ScrollLeft", "send GridManagement Begin", "wait 3");
		Grid.Score = 5000;
		Grid.MoveCount = 0;
		string over = Do("wait 9", "look");
		Assert.Equal(2, Grid.LevelIndex);
		Assert.DoesNotContain("CompleteText", over);
		Assert.Contains("NewPersonalBestText", over);
	}

	[Fact]
	public void CloseMessenger_DelayPauseCallbackHideAndAutoClose() {
		Round();
		GameObject box = Messenger.MyInstance.ShowMessage("Wait", true);
		CloseMessenger close = box.GetComponent<CloseMessenger>();
		// The box pauses the game and ignores a press before its 1 s delay. A press after that
		// hides it instead of destroying it, unpauses the game and calls RefreshScores on
		// PlayerData, which opens the sign-in dialog.
		close.DoDelay = true;
		close.DelayTime = 1f;
		close.DoPause = true;
		close.DoDestory = false;
		close.DoCall = true;
		close.Reciever = PlayerData.MyInstance.gameObject;
		close.FunctionName = "RefreshScores";
		Do("wait 0.1");
		Assert.True(Grid.IsPaused);
		box.SendMessage("OnPress", false);
		Assert.True(box.activeSelf);
		Do("wait 1");
		box.SendMessage("OnPress", false);
		Assert.False(box.activeSelf || Grid.IsPaused);
		Assert.True(PlayerData.MyInstance.GoogleSignInDialog.activeSelf);
		GameObject auto = Messenger.MyInstance.ShowMessage("Auto", true);
		// With auto close after 0.5 s, the box is still there at 0.4 s and destroyed by 0.6 s.
		auto.GetComponent<CloseMessenger>().AutoClose = true;
		auto.GetComponent<CloseMessenger>().AutoCloseTime = 0.5f;
		Do("wait 0.4");
		Assert.True(auto != null);
		Do("wait 0.2");
		Assert.True(auto == null);
	}
}
