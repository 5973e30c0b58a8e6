using UnityEngine;

/// <summary>
/// Swings the rotation back and forth between two sets of Euler angles. Speed is the length of one
/// sweep in seconds, not a rate.
/// </summary>
public class MoveUILight : MonoBehaviour
{
	public Vector3 Pos01;
	public Vector3 Pos02;
	public float Speed;
	public float CurrentTime;
	public int IsForward;
	// Use this for initialization
	void Start ()
	{
		// IsForward is the direction, +1 or -1. Starting at -1 drops CurrentTime below 0 on the
		// first frame, which flips it to forward.
		IsForward = -1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		CurrentTime += Time.deltaTime * IsForward;
		if(CurrentTime > Speed)
			IsForward = -1;
		else if(CurrentTime < 0.0f)
			IsForward = 1;
		transform.localRotation = Quaternion.Euler(Vector3.Lerp (Pos01, Pos02, CurrentTime / Speed));
	}
}
