/*
 * Holds one level's settings and emitter groups, builds that level's block grid, and drives its
 * emitters every frame. Preview and BuildGrid share the same set-up path: flatten the emitter
 * groups into EmitterArray, initialise each emitter, point the main camera's TBOrbit at CamTarget,
 * and run one emitter pass. After that, Preview scatters the blocks far from the grid. BuildGrid
 * instead seeds the random generator, resets the camera, shows the goal panel and starts
 * UpdateLevel. UpdateLevel loops without end and reads GridManagement's shared flags to decide
 * when loading has finished and when the level has ended. The lock state is kept in PlayerPrefs
 * under ID + "IsUnlocked".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelBase : MonoBehaviour {

	public float UpdateRate;
	public float LastUpdate;
	public string GoalName;
	public float InitialDistance;
	public float MinDistance;
	public float MaxDistance;
	public float PreviewSpinSpeed;
	public float AutoSpinSpeed;
	public bool CanMove;
	public Transform CamTarget;
	public bool MustMatchType;

	public float TimeLimit;
	public int MoveLimit;
	public int Seed;
	public bool IsEnded;
	public bool IsLoading;
	public bool IsLocked;
	public bool IsComplete;
	public int Goal;
	public string ID;
	public List<EmitterGroup> EmitterGroupArray = new List<EmitterGroup>();
	public List<BlockEmitter> EmitterArray = new List<BlockEmitter>();
	/// <summary>
	/// -1 means "not fetched yet". GetTopScore fetches again only while the value is negative.
	/// </summary>
	public int TopScore = -1;
	public bool isBuilt;

	// Use this for initialization
	void Start() {
		isBuilt = false;
		IsEnded = false;
		// If PlayerData has no record for ID, this yields 0 rather than -1. GetTopScore will then
		// never fetch again, because it only reloads on negative values.
		TopScore = PlayerData.MyInstance.GetTopScore(ID);
	}

	/// <summary>
	/// Returns the cached score, asking PlayerData again only while the cache is negative.
	/// PlayerData itself returns -1 for an empty or "Loading" score, so in that case the next call
	/// asks again.
	/// </summary>
	public int GetTopScore () {
		if (TopScore < 0) {
			TopScore = PlayerData.MyInstance.GetTopScore(ID);
		}
		return TopScore;
	}

	/// <summary>
	/// Builds the grid for display only: it uses PreviewSpinSpeed, starts no UpdateLevel coroutine
	/// and does not reseed the random generator.
	/// </summary>
	public void Preview() {
		isBuilt = true;
		IsEnded = false;
		IsLoading = true;

		// The list is cleared first so that a repeat call rebuilds it rather than appending a
		// second copy of every emitter.
		EmitterArray.Clear();
		foreach (EmitterGroup eg in EmitterGroupArray) {
			eg.UpdateArray = false;
			eg.InitGroup ();
			EmitterArray.AddRange(eg.GetEmitters());
		}

		foreach (BlockEmitter block in EmitterArray) {
			block.Init();
		}

		TBOrbit orbit = Camera.main.GetComponent<TBOrbit> ();
		orbit.IdealDistance = InitialDistance;
		orbit.initialDistance = InitialDistance;
		orbit.minDistance = MinDistance;
		orbit.maxDistance = MaxDistance;
		orbit.target = CamTarget;
		orbit.panningPlane = CamTarget;
		orbit.SpinSpeed = PreviewSpinSpeed;

		for (int i = 0; i < EmitterArray.Count; i++) {
			// Sets each timestamp a little more than one update interval ahead. For example, at 10
			// s of real time with UpdateRate 0.5 this gives 10.6.
			EmitterArray [i].TimeSinceUpdate = Time.realtimeSinceStartup + UpdateRate + 0.1f;
		}

		// CanUpdate must be true before the first InitEmitter/UpdateBlock pass below.
		GridManagement.MyInstance.CanUpdate = true;
		for (int i = 0; i < EmitterArray.Count; i++) {
			EmitterArray [i].InitEmitter ();
			EmitterArray [i].UpdateBlock ();
		}

		List<Block> Blocks = GetBlocks();
		Debug.Log ("BLOCK COUNT = " + Blocks.Count);

		foreach (Block block in Blocks) {
			if(block.MyCube != null) {
				// Moves every block that has a cube to a random point 100 units from the world
				// origin.
				block.MyCube.transform.position = UnityEngine.Random.onUnitSphere * 100;
			}
		}
	}

	public void BuildGrid() {
		isBuilt = true;
		IsEnded = false;
		IsLoading = true;
		TopScore = PlayerData.MyInstance.GetTopScore(ID);

		// A Seed of zero or less seeds from the clock ticks cast to int, so each build differs. A
		// positive Seed replays the same random sequence on every build.
		if (Seed <= 0) {
			UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
		} else {
			UnityEngine.Random.seed = Seed;
		}

		EmitterArray.Clear();
		foreach (EmitterGroup eg in EmitterGroupArray) {
			eg.UpdateArray = false;
			eg.InitGroup ();
			EmitterArray.AddRange(eg.GetEmitters());
		}

		foreach(BlockEmitter block in EmitterArray) {
			block.Init();
		}

		TBOrbit orbit = Camera.main.GetComponent<TBOrbit> ();
		orbit.IdealDistance = InitialDistance;
		orbit.initialDistance = InitialDistance;
		orbit.minDistance = MinDistance;
		orbit.maxDistance = MaxDistance;
		orbit.target = CamTarget;
		orbit.panningPlane = CamTarget;
		orbit.SpinSpeed = AutoSpinSpeed;

		for (int i = 0; i < EmitterArray.Count; i++) {
			EmitterArray [i].TimeSinceUpdate = Time.realtimeSinceStartup + UpdateRate + 0.1f;
		}

		GridManagement.MyInstance.CanUpdate = true;
		for (int i = 0; i < EmitterArray.Count; i++) {
			EmitterArray [i].InitEmitter ();
			EmitterArray [i].UpdateBlock ();
		}

		orbit.Reset ();
		// Activates the child of GoalPanel whose name matches GoalName.
		GridManagement.MyInstance.GoalPanel.transform.FindChild (GoalName).gameObject.SetActive (true);

		StartCoroutine (UpdateLevel());
	}

	/// <summary>
	/// Concatenates the blocks of every emitter, in EmitterArray order. The result is a new list on
	/// each call.
	/// </summary>
	public List<Block> GetBlocks() {
		List<Block> newList = new List<Block> ();

		for (int i = 0; i < EmitterArray.Count; i++) {
			newList.AddRange(EmitterArray[i].GetBlocks());
		}

		return newList;
	}

	public void ExplodeGrid() {
		for (int i = 0; i < EmitterArray.Count; i++) {
			EmitterArray[i].Explode();
		}
	}

	/// <summary>
	/// The first entry in GridManagement.Levels is always unlocked. Any other level is unlocked
	/// only if its stored flag is exactly 1; a missing key defaults to 0, which means locked.
	/// </summary>
	public void LoadData () {
		if (ID == GridManagement.MyInstance.Levels [0].GetComponent<LevelBase> ().ID) {
			IsLocked = false;
		} else if (PlayerPrefs.GetInt (ID + "IsUnlocked", 0) == 1) {
			IsLocked = false;
		} else {
			IsLocked = true;
		}
	}

	/// <summary>
	/// Stores 1 for unlocked and 0 for locked, then flushes PlayerPrefs so the flag survives a
	/// crash.
	/// </summary>
	public void SaveData () {
		if (IsLocked) {
			PlayerPrefs.SetInt (ID + "IsUnlocked", 0);
		} else {
			PlayerPrefs.SetInt (ID + "IsUnlocked", 1);
		}
		PlayerPrefs.Save ();
	}


	public IEnumerator UpdateLevel () {
		int Counter = 0;

		for (int i = 0; i < EmitterArray.Count; i++) {
			EmitterArray [i].TimeSinceUpdate = Time.realtimeSinceStartup + UpdateRate + 0.1f;
		}

		while (true) {
			if(GridManagement.MyInstance.IsPlaying) {
				// Reset to true on every tick. Whatever value it holds after the two emitter
				// passes is what the ending and loading checks below read.
				GridManagement.MyInstance.CanUpdate = true;

				for (int i = 0; i < EmitterArray.Count; i++) {
					EmitterArray [i].CheckUpdate ();
				}

				for (int i = 0; i < EmitterArray.Count; i++) {
					EmitterArray [i].UpdateBlock ();
				}

				if(GridManagement.MyInstance.IsEnding) {
					// Counter is never reset. For example, while ending, six ticks with CanUpdate
					// still true (Counter = 6 > 5) set IsEnded.
					if(GridManagement.MyInstance.CanUpdate) Counter++;
					if(Counter > 5) {
						IsEnded = true;
					}
				}

				// Loading ends on the first playing tick whose emitter passes leave CanUpdate
				// true.
				if(GridManagement.MyInstance.CanUpdate && IsLoading) {
					Debug.Log ("Loading is Now False.");
					IsLoading = false;
				}
			}
			// Yielding a plain value makes Unity resume the coroutine on the next frame, so the
			// loop runs once per frame.
			yield return 1f;
		}
	}

}
