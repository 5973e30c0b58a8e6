using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
	public float Speed;
	public Vector3 Vec;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Vec scaled by Speed gives Euler degrees per second. For example, Vec (0,1,0) with Speed
		// 90 makes a quarter turn each second.
		transform.Rotate(Vec * Speed * Time.deltaTime);
	}
}
