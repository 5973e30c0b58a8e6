/*
 * Exposes the library's CameraShake component under "Utilities/Camera Shake" in the add-component
 * menu.
 */
using UnityEngine;

[AddComponentMenu("Utilities/Camera Shake")]
public class _CameraShake : ThinksquirrelSoftware.Utilities.CameraShake { }
