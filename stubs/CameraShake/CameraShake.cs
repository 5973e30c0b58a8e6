// Stand-in for Thinksquirrel's CameraShake, the base of _CameraShake: nothing in the game calls it.
namespace ThinksquirrelSoftware.Utilities {
	public class CameraShake : UnityEngine.MonoBehaviour { }
}
