// Stand-in for Tapjoy, the offer-wall service: not rebuilt. It never connects, and asks nothing.
using UnityEngine;

public class TapjoySample : MonoBehaviour {
	public static TapjoySample MyInstance;
	public bool IsConnected;

	void Awake() {
		MyInstance = this;
	}
}

public static class TapjoyPlugin {
	public static void GetTapPoints() { }
}
