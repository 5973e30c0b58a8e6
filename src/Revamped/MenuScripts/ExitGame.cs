using UnityEngine;

public class ExitGame : MonoBehaviour {
	public float CurrentTime;
	// Use this for initialization
	void Start () {
		CurrentTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		CurrentTime += Time.deltaTime;

		// Saves PlayerPrefs, then quits one second after Start.
		if (CurrentTime > 1) {
			PlayerPrefs.Save ();
			Application.Quit();
		}
	}
}
