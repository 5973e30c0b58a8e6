using UnityEngine;

public class RotateObject : MonoBehaviour {

	public Vector3 Angle;
	public float Speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Angle times Speed gives degrees per second, independent of frame rate.
		transform.Rotate(Angle * Speed * Time.deltaTime);
	}
}
