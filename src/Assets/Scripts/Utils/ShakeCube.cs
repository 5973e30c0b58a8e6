/*
 * Jitters the object around its starting rotation for ShakeLength seconds, optionally showing a
 * charging effect object while it shakes. DoShake resets the timer, so a call during a running
 * shake lengthens it instead of starting a second coroutine.
 */
using UnityEngine;
using System.Collections;

public class ShakeCube : MonoBehaviour
{
	public Quaternion OrigRot;
	public float RotSpeed;
	public float CurrentTime;
	public float ShakeLength;
	public float ShakeDelay;
	public bool IsShaking;
	// Use this for initialization
	void Start ()
	{
		CurrentTime = 0.0f;	
		IsShaking = false;
		OrigRot = transform.localRotation;
	}

	public void DoShake(GameObject chargingEffect)
	{
		CurrentTime = 0.0f;
		if(!IsShaking && gameObject.activeSelf)
		{
			StartCoroutine(Shake(chargingEffect));
		}
	}

	IEnumerator Shake(GameObject chargingEffect)
	{
		IsShaking = true;
		float LastTime = Time.realtimeSinceStartup;
		if(chargingEffect != null)
			chargingEffect.SetActive(true);
		while(CurrentTime < ShakeLength)
		{
			// Elapsed time is measured with realtimeSinceStartup, so the shake length counts
			// unscaled time, while WaitForSeconds between jitters counts scaled time.
			CurrentTime += Time.realtimeSinceStartup - LastTime;
			LastTime = Time.realtimeSinceStartup;
			transform.localRotation = OrigRot;
			transform.Rotate(Random.onUnitSphere * RotSpeed);
			yield return new WaitForSeconds(ShakeDelay);
		}
		if(chargingEffect != null)
			chargingEffect.SetActive(false);
		transform.localRotation = OrigRot;
		IsShaking = false;
	}
}
