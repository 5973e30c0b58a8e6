using UnityEngine;

public class DestroyAfter : MonoBehaviour {

	public float DeathTime;
	private float CurrentTime;
	// Use this for initialization
	void Start () {
		CurrentTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		CurrentTime += Time.deltaTime;

		// Counts scaled time, so a paused timeScale delays the destroy.
		if (CurrentTime > DeathTime) {
			Destroy (this.gameObject);
		}
	}
}
