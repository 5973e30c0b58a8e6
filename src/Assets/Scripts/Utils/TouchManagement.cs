/*
 * Installs a global FingerGestures touch filter. The filter rejects a touch when its ray from
 * UICam hits the joystick collider within 5000 units or any collider on the masked layers within
 * 2000 units; every other touch goes on to gesture handling.
 */
using UnityEngine;

public class TouchManagement : MonoBehaviour
{
    public Camera UICam;
    public Collider JoystickCollider;
	public LayerMask mask;
	// Use this for initialization
	void Start () {

		FingerGestures.GlobalTouchFilter = FingerGesturesGlobalFilter;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	bool FingerGesturesGlobalFilter( int fingerIndex, Vector2 position )
	{
		Ray ray = UICam.ScreenPointToRay (position);
		RaycastHit hit;
		if ( JoystickCollider.Raycast (ray, out hit, 5000f)) 
		{
			return false;
		}

		if ( Physics.Raycast (ray, 2000f, mask) ) 
		{
			return false;
		}

		return true;
	}
}
