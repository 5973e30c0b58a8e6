// Stand-in for FingerGestures, the game's touch plug-in (not served by any registry): the gesture data the
// host hands to the game's OnTap, OnSwipe and OnFinger* messages, the global touch filter it asks first,
// and the TBOrbit camera controller.
using UnityEngine;

public static class FingerGestures {
	public enum SwipeDirection { Right, Left, Up, Down }
	public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);
	public static GlobalTouchFilterDelegate GlobalTouchFilter;
}

public class TapGesture { public Vector2 Position; }

public class SwipeGesture {
	public Vector2 StartPosition;
	public FingerGestures.SwipeDirection Direction;
}

public class FingerDownEvent { public Vector2 Position; }
public class FingerMotionEvent { public Vector2 Position; }
public class FingerUpEvent { public Vector2 Position; }

public class TBOrbit : MonoBehaviour {
	public float IdealDistance, initialDistance, minDistance, maxDistance, SpinSpeed;
	public Transform target, panningPlane;

	// Places the camera facing its target at the initial distance.
	public void Reset() {
		transform.position = target.position - transform.forward * initialDistance;
	}
}
