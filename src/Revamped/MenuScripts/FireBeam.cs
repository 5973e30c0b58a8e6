/*
 * Draws a two-point line from OrigPos to TargetPos while IsFiring is true. Fire records the origin
 * and target, then starts StopFiring. After one frame, StopFiring slides the origin onto the
 * target over DischargeRate seconds, so the beam shrinks into the target. It then clears IsFiring.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireBeam : MonoBehaviour {
	public LineRenderer Bolt;
	public bool IsFiring;
	public Vector3 OrigPos;
	public Vector3 TargetPos;
	public int Segments;
	public float DischargeRate;
	public float CurrentTime;


	// Use this for initialization
	void Start () {
		IsFiring = false;
		Bolt.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (IsFiring) {
			Bolt.enabled = true;
			Bolt.SetPosition(0, OrigPos);
			Bolt.SetPosition(1, TargetPos);
		} else {
			Bolt.enabled = false;
		}
	}

	public void Fire (Vector3 pos) {
		IsFiring = true;
		TargetPos = pos;
		OrigPos = transform.position;
		StartCoroutine(StopFiring());
	}

	public void Stop() {
		StartCoroutine(StopFiring());
	}

	IEnumerator StopFiring () {
		CurrentTime = 0;
		Vector3 Pos = OrigPos;
		yield return 1;
		// A DischargeRate of zero or less skips the slide, and the beam ends after a single frame.
		while (CurrentTime < DischargeRate) {
			CurrentTime += Time.deltaTime;
			OrigPos = Vector3.Lerp(Pos, TargetPos, CurrentTime / DischargeRate);
			yield return 1;
		}
		IsFiring = false;
	}
}
