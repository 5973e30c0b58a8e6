/*
 * Base for grid blocks: update timing, a touch flag, a target position (MyPos) and a moved flag,
 * with UpdateBlock as the hook that subclasses override.
 */
using UnityEngine;

public class BlockBase : MonoBehaviour
{
    public float UpdateRate;
    public float TimeSinceUpdate;
    public float LastUpdate;
    public bool CanTouch;
    public Vector3 MyPos;
    public bool IsMoved;
    
    // reset the update state for a new grid
    public void Init()
    {
        TimeSinceUpdate = Time.realtimeSinceStartup;
        LastUpdate = Time.realtimeSinceStartup;
        CanTouch = true;
        IsMoved = false;
    }
    
    public virtual void UpdateBlock()
    {
    }
}
