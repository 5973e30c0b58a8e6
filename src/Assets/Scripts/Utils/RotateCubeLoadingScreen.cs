using UnityEngine;

public class RotateCubeLoadingScreen : MonoBehaviour
{
	float Speed;
	// Use this for initialization
	void Start ()
	{
		// Each instance picks its own speed, 200–260 degrees per second about local up.
		Speed = Random.Range(200.0f, 260.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Rotate(Vector3.up * Speed * Time.deltaTime);
	}
}
