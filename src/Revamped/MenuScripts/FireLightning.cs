/*
 * Draws a line from this object's current position to TargetPos for FireLength seconds after Fire.
 * The start point follows the object every frame, and Stop hides the bolt on the next Update.
 */
using UnityEngine;

public class FireLightning : MonoBehaviour {
	public LineRenderer Bolt;
	public bool IsFiring;
	public Vector3 TargetPos;
	public int Segments;
	public float FireLength;
	public float CurrentTime;


	// Use this for initialization
	void Start () {
		IsFiring = false;
		Bolt.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (IsFiring) {
			CurrentTime += Time.deltaTime;
			// The frame that passes FireLength still draws the bolt, because the line is enabled
			// after this check.
			if(CurrentTime > FireLength) {
				IsFiring = false;
			}
			Bolt.enabled = true;
			Bolt.SetPosition(0, transform.position);
			Bolt.SetPosition(1, TargetPos);
		} else {
			Bolt.enabled = false;
		}
	}

	public void Fire (Vector3 pos) {
		CurrentTime = 0;
		IsFiring = true;
		TargetPos = pos;
	}

	public void Stop() {
		IsFiring = false;
	}
}
