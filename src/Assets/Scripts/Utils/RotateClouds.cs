/*
 * Spins the object about a random axis, choosing a new axis and a speed of 8 to 13 degrees per
 * second every SwitchSpeed seconds. The first choice, made in Start, uses a faster range of 10 to
 * 20.
 */
using UnityEngine;

public class RotateClouds : MonoBehaviour
{
	public float Speed;
	public Vector3 Axis;
	public float SwitchSpeed;
	public float CurrentTime;
	// Use this for initialization
	void Start ()
	{
		Axis = Random.onUnitSphere;
		Speed = Random.Range (10.0f, 20.0f);
		CurrentTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		CurrentTime += Time.deltaTime;
		if(CurrentTime > SwitchSpeed) 
		{
			Axis = Random.onUnitSphere;
			Speed = Random.Range (8.0f, 13.0f);
			CurrentTime = 0.0f;
		}
		transform.Rotate(Axis * Speed * Time.deltaTime);
	}
}
