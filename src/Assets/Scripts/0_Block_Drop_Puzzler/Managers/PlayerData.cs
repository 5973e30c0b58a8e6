/*
 * Keeps per-level scores in PlayerPrefs and pushes them into the score UI. LevelStats holds one
 * level's score, rank and five top-score strings under keys prefixed with the level ID. At Start,
 * the PlayerData singleton creates one LevelStats per GridManagement level and then opens the
 * menu. SubmitScore keeps the higher score and saves it, and UpdateScores refreshes the labels.
 * UpdateScores also starts the DownloadScores coroutine, or asks a running one to restart; that
 * coroutine waits on the shared flags IsWaitingForScoreDownload, IsSignedIn and
 * IsLeaderboardsLoaded. RotateArrow spins the refresh icon while IsLoadingScores is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelStats {
	public string ID;
	/// <summary>
	/// Held as text with thousands separators, e.g. "1,250". Every reader strips the commas before
	/// parsing.
	/// </summary>
	public string Score = string.Empty;
	public string Rank;
	/// <summary>
	/// Must hold at least five entries before SaveData or LoadData runs; PlayerData.Start allocates
	/// exactly five.
	/// </summary>
	public string[] TopScores;
	public System.DateTime LastUpdated;
	public bool IsUpdating;
	
	public void SaveData () {
		PlayerPrefs.SetString (ID + ":SCORE", Score);
		PlayerPrefs.SetString (ID + ":RANK", Rank);

		PlayerPrefs.SetString (ID + ":0", TopScores [0]);
		PlayerPrefs.SetString (ID + ":1", TopScores [1]);
		PlayerPrefs.SetString (ID + ":2", TopScores [2]);
		PlayerPrefs.SetString (ID + ":3", TopScores [3]);
		PlayerPrefs.SetString (ID + ":4", TopScores [4]);
	}
	
	public void LoadData () {
		// Missing keys come back as "0", so a fresh install reads score, rank and all top scores
		// as "0".
		Score = PlayerPrefs.GetString (ID + ":SCORE", "0");
		Rank = PlayerPrefs.GetString (ID + ":RANK", "0");

		TopScores [0] = PlayerPrefs.GetString (ID + ":0", "0");
		TopScores [1] = PlayerPrefs.GetString (ID + ":1", "0");
		TopScores [2] = PlayerPrefs.GetString (ID + ":2", "0");
		TopScores [3] = PlayerPrefs.GetString (ID + ":3", "0");
		TopScores [4] = PlayerPrefs.GetString (ID + ":4", "0");

	}
}


public class PlayerData : MonoBehaviour {
	public static PlayerData MyInstance;
	public List<LevelStats> Levels = new List<LevelStats>();
	public bool IsSignedIn;
	public string ScoreDownloadID;
	public bool IsLoadingScores;
	public bool ResetScores;
	public bool IsWaitingForScoreDownload;
	public bool ScoreDownloadFailed;
	public bool IsLoadingPersonal;
	public bool IsLeaderboardsLoaded;
	public bool LeaderboardDownloadFailed;
	public GameObject RefreshArrows;
	public UILabel RefreshScoresLabel;
	public GameObject GoogleSignInDialog;
	public GameObject GoogleConnectingDialog;
	public int ConnectionTries;
	public string PlayerID;
	public int TimesInvited;
	private string connectionStatus = "Not Connected";


	void Awake () {
		PlayerID = string.Empty;
		MyInstance = this;
		IsLoadingScores = false;
		ResetScores = false;
		IsWaitingForScoreDownload = false;
		IsLeaderboardsLoaded = false;
	}

	// Use this for initialization
	IEnumerator Start () {
		IsSignedIn = false;
		ConnectionTries = 0;

		StartCoroutine (RotateArrow ());

		// Outside the editor, waits 0.1 s before reading GridManagement.Levels. OpenMenu is then
		// called one second after the stats are built.
		if(!Application.isEditor) yield return new WaitForSeconds(0.1f);
		// Levels ends up in the same order as GridManagement.Levels, matched by ID.
		for (int i = 0; i < GridManagement.MyInstance.Levels.Length; i++) {
			LevelStats NewStat = new LevelStats ();

			NewStat.ID = GridManagement.MyInstance.Levels [i].GetComponent<LevelBase> ().ID;
			NewStat.TopScores = new string[5];
			NewStat.LoadData ();
			Levels.Add (NewStat);
		}


		yield return new WaitForSeconds(1f);
		GridManagement.MyInstance.OpenMenu ();
	}

	/// <summary>
	/// Only counts Time.deltaTime, one frame per step, until a second has passed.
	/// </summary>
	IEnumerator RetryScoreDownload (bool isPersonal) {
		float CurrentTime = 0;
		while (CurrentTime < 1f) {
			CurrentTime += Time.deltaTime;
			yield return 1;
		}
	}

	void ConnectedToGPS () {
		Messenger.MyInstance.ShowMessageBanner ("Downloading Leaderboards...", 2f);
	}

	protected void InitConnectionCallbacks () {
	}

	public void SubmitScore(string id, int score) {
		LevelStats Level = Levels.Find (x => x.ID == id);

		if (Level == null) return;

		// For example, a stored "1,250" parses to 1250; a score of 1300 replaces it with "1,300",
		// formatted with the invariant culture. int.Parse throws on any non-numeric Score.
		if (score > int.Parse (Level.Score.Replace (",", string.Empty))) {
			Level.Score = score.ToString ("N0", System.Globalization.CultureInfo.InvariantCulture);
		}

		// Saves even when the new score did not beat the stored one.
		Level.SaveData ();

		if (!Application.isEditor && IsSignedIn) {
			UpdateScores();
		}
	}

	public void UpdateScores () {
		if (GridManagement.MyInstance.CurrentLevel != null) {
			// Assumes the current level's ID has a LevelStats entry; otherwise Level is null and
			// the lines below throw.
			LevelStats Level = Levels.Find (x => x.ID == GridManagement.MyInstance.CurrentLevel.ID);
			GridManagement.MyInstance.MyBestScore [0].text = "Personal Best:\n" + Level.Score;
			GridManagement.MyInstance.MyBestScore [1].text = "Personal Best:\n" + Level.Score;
			GridManagement.MyInstance.MyRank.text = "Global Rank:\n" + Level.Rank;
			GridManagement.MyInstance.CurrentLevel.TopScore = int.Parse (Level.Score.Replace (",", string.Empty));

			// Copies min(label count, 5) top scores; any extra labels keep their old text.
			for (int i = 0; i < GridManagement.MyInstance.TopScores.Length; i++) {
				if (i < Level.TopScores.Length)
					GridManagement.MyInstance.TopScores [i].text = Level.TopScores [i];
			}
		}

		if (IsSignedIn) {
			Messenger.MyInstance.ShowMessageBanner ("Updating Scores...", 1.5f);
			// At most one DownloadScores coroutine runs at a time. A second request sets
			// ResetScores, which makes the running coroutine start over from the current
			// LevelIndex.
			if (!IsLoadingScores ) {
				IsLoadingScores = true;
				StartCoroutine (DownloadScores ());
			} else {
				ResetScores = true;
			}
		}
	}

	/// <summary>
	/// Each pass first waits until no download is pending, the player is signed in and the
	/// leaderboards are loaded. It then sets IsWaitingForScoreDownload and ScoreDownloadID and
	/// waits until that flag is cleared; nothing in this coroutine clears it. A ResetScores request
	/// during either wait restarts the outer loop.
	/// </summary>
	IEnumerator DownloadScores () {
		int LevelCount = 0;
		bool Restart = true;
		while (Restart) {
			Restart = false;
			IsLoadingScores = true;
			LevelCount = GridManagement.MyInstance.LevelIndex;

			if (!IsLeaderboardsLoaded) {
				LeaderboardDownloadFailed = false;
			}
			yield return 1;

			while (IsWaitingForScoreDownload || !IsSignedIn || !IsLeaderboardsLoaded) {
				if (!IsLeaderboardsLoaded && LeaderboardDownloadFailed) {
					LeaderboardDownloadFailed = false;
				}
				// Polls four times a second instead of every frame.
				yield return new WaitForSeconds (0.25f);
			}

			IsWaitingForScoreDownload = true;
			ScoreDownloadID = GridManagement.MyInstance.Levels [LevelCount].GetComponent<LevelBase> ().ID;
			IsLoadingPersonal = true;
			while (IsWaitingForScoreDownload) {
				if (ResetScores) {
					ResetScores = false;
					LevelCount = GridManagement.MyInstance.LevelIndex;
					Restart = true;
					break;
				}
				// Yielding an int resumes on the next frame; the value 5 has no effect.
				yield return 5;
			}
			if (Restart) continue;
			IsLoadingPersonal = false;

			while (IsWaitingForScoreDownload) {
				if (ResetScores) {
					ResetScores = false;
					LevelCount = GridManagement.MyInstance.LevelIndex;
					Restart = true;
					break;
				}
				yield return 5;
			}
		}
		LevelCount++;
		if (LevelCount >= GridManagement.MyInstance.Levels.Length) {
			LevelCount = 0;
		}

		// Cleared last, so a later UpdateScores can start a fresh download.
		IsLoadingScores = false;
	}

	public void OnSubmitScore(bool result) {
	}

	public string GetScore (string id) {
		LevelStats Level = Levels.Find (x => x.ID == id);
		if (Level != null) {
			return Level.Score;
		} else {
			// "Offline" is returned when no record exists for the ID.
			return "Offline";
		}
	}

	public string GetRank (string id) {
		LevelStats Level = Levels.Find (x => x.ID == id);
		if (Level != null) {
			return Level.Rank;
		} else {
			return "Offline";
		}
	}

	public LevelStats GetLevelStats (string id) {
		return Levels.Find (x => x.ID == id);
	}

	void OnApplicationQuit () {
		// On quit, stores GridManagement.Turns under the key "T" and flushes.
		PlayerPrefs.SetInt ("T", GridManagement.MyInstance.Turns);
		PlayerPrefs.Save ();
	}

	public void ShowLeaderboards () {
		if (!Application.isEditor && IsSignedIn) {
		}
	}

	public void ShowAchievements () {
		if (!Application.isEditor && IsSignedIn) {
		}
	}

	public void RefreshScores () {
		// When Tapjoy is connected, first requests tap points. Then it either shows the sign-in
		// dialog or refreshes scores.
		if (TapjoySample.MyInstance.IsConnected)
			TapjoyPlugin.GetTapPoints ();
		else {
		}
		if (!IsSignedIn) {
			GoogleSignInDialog.SetActive(true);
		} else {
			UpdateScores ();
		}

	}

	public void GoogleSignIn () {
		if (!Application.isEditor)
			GoogleConnectingDialog.SetActive (true);
	}

	/// <summary>
	/// Returns -1 for an empty or "Loading" score, 0 for an unknown ID, and otherwise the parsed
	/// number; "2,040" gives 2040.
	/// </summary>
	public int GetTopScore (string id) {
		LevelStats Level = Levels.Find (x => x.ID == id);
		if (Level != null) {
			if (Level.Score == string.Empty || Level.Score == "Loading")
				return -1;
			return int.Parse (Level.Score.Replace (",", string.Empty));
		} else {
			return 0;
		}
	}

	public IEnumerator RotateArrow () {
		while (true) {

			if (IsLoadingScores) {
				RefreshScoresLabel.gameObject.SetActive (false);
				// The turn is deltaTime × 450° per step, but a step only happens every 0.06 s. At
				// 60 fps that is about 7.5° per step, roughly 125° per second.
				RefreshArrows.transform.Rotate (Vector3.forward * Time.deltaTime * -450);
			} else {
				if (!IsSignedIn) {
					RefreshScoresLabel.text = "Sign\nIn";
				} else {
					RefreshScoresLabel.text = "Refresh\nScores";
				}
				RefreshScoresLabel.gameObject.SetActive (true);
				// When idle, the arrow snaps back to its unrotated pose.
				RefreshArrows.transform.localRotation = Quaternion.identity;
			}

			yield return new WaitForSeconds (0.06f);
		}
	}
}
