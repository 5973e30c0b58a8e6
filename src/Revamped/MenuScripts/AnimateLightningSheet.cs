/*
 * An empty behaviour, used only as the lightning-sheet object's component.
 */
using UnityEngine;

public class AnimateLightningSheet : MonoBehaviour {
}
