/*
 * Keeps a column of Block objects in a fixed number of slots laid out along EmitDirection from
 * this emitter. InitEmitter creates the empty slot array and starts a coroutine that refreshes
 * block positions every 0.2 seconds. UpdateBlock, called from outside, runs Emit on a real-time
 * rate and then forwards the update to each held block. Emit moves blocks outward into empty
 * slots, spawns a random prefab in slot 0, and repeats until every slot is full. Explode removes
 * the blocks one at a time, with a particle burst for each.
 */
using UnityEngine;
using System.Collections;

public class BlockEmitter : BlockBase
{
    /// <summary>
    /// Emit picks one of these at random and stores the chosen array index in the new block's
    /// MyType.
    /// </summary>
    public GameObject[] CubePrefabs;
    public Block[] MyBlocks;
    public Vector3 EmitDirection;
    public int NumberOfSlots;
    public float SlotSpacing;
    public bool IsEmitter = false;
   
   
    public void InitEmitter()
    {
        // cleanup slots if present
        if(MyBlocks != null) { 
		    // Destroys the blocks from an earlier setup before the array is replaced, so
		    // re-initialising does not leave their objects in the scene.
		    for(int i=0; i<MyBlocks.Length; i++)
		    { 
		        GameObject.Destroy( MyBlocks[i].gameObject );
		    }
		}
		
		// init slots
		MyBlocks = new Block[NumberOfSlots];
		for(int i=0; i<MyBlocks.Length; i++)
		{
		    MyBlocks[i] = null;
		}
		
		IsEmitter = true;
		
		CanTouch = false;
		
		// start the update-loop
		StartCoroutine(UpdateSlots());
    }
    
    public void Explode()
    {
		StartCoroutine(Destruct());
    }
    
    public Block[] GetBlocks()
    {
        return MyBlocks;
    }
    
	/// <summary>
	/// Handles one slot per 0.1 second step, so five slots take about half a second; a filled slot
	/// emits one particle from the shared charged-explosion system at its cube before its object is
	/// destroyed.
	/// </summary>
	IEnumerator Destruct()
	{
		if(MyBlocks != null)
		{	
		    for(int i=0; i<MyBlocks.Length; i++)
		    { 
			    if(MyBlocks[i] != null && MyBlocks[i].MyCube != null)
			    {
			        GridManagement.MyInstance.ChargedExploSystem.transform.position = MyBlocks[i].MyCube.transform.position;
					GridManagement.MyInstance.ChargedExploSystem.Emit(1);
				}
				
		        if(MyBlocks[i] != null && MyBlocks[i].gameObject != null)
		        {
		            GameObject.Destroy( MyBlocks[i].gameObject );
		        }
		        
		        yield return new WaitForSeconds(0.1f);
		    }
		}
		yield break;
	}
   
	IEnumerator UpdateSlots()
	{
		while(true)
		{
			for(int i=0; i<NumberOfSlots; i++)
			{
			    if(MyBlocks[i] != null)
			    {
					MyBlocks[i].UpdatePosition();
				}
			}
			
			yield return new WaitForSeconds(0.2f);
		}
	}
    
    public void CheckUpdate()
    {
    	// Only ever clears the grid-wide CanUpdate flag, when any held block is charged; it never
    	// sets it back to true.
    	for(int i=0; i<MyBlocks.Length; i++)
        {
            if(MyBlocks[i] != null && MyBlocks[i].IsCharged)
            {
                GridManagement.MyInstance.CanUpdate = false;
            }
        }
	}
	    
    public override void UpdateBlock()
    {
		// Emits once UpdateRate seconds of real time have passed and the grid allows updates;
		// while the level is loading, the time and flag checks are bypassed, so every call emits.
		if((Time.realtimeSinceStartup - TimeSinceUpdate > UpdateRate && GridManagement.MyInstance.CanUpdate) || GridManagement.MyInstance.CurrentLevel.IsLoading == true)
		{	
			TimeSinceUpdate = Time.realtimeSinceStartup;
			LastUpdate = Time.realtimeSinceStartup;
			Emit();
		}
		
		for(int i=0; i<NumberOfSlots; i++)
		{
		    if(MyBlocks[i] != null)
		    {
		        MyBlocks[i].UpdateBlock();
		    }
		}
	}
    
	public void Emit()
    {
        bool change = true;
        
        for(int i=0; i<MyBlocks.Length; i++)
        {
            if(MyBlocks[i] != null)
            {
                MyBlocks[i].IsFall = false;
            }
        }
		
        // Repeats until a full pass finds no empty slot after slot 0; because i rises, a block can
        // travel several slots in one pass. With 3 empty slots: pass 1 spawns a block in slot 0,
        // pass 2 carries it to slot 2 and spawns another, pass 3 moves that one to slot 1 and
        // spawns a third, and pass 4 changes nothing and ends the loop.
        while( change )
		{
            change = false;
                    
            for(int i=1; i<MyBlocks.Length; i++)
            {
                if(MyBlocks[i] == null )
                {
                    MyBlocks[i] = MyBlocks[i-1];
                    
                    if(MyBlocks[i] != null)
                    {
                        MyBlocks[i].MyEmitterIndex = i;
                        
                        // Blocks moved during normal play are flagged as falling; while loading
                        // they are placed without the falling state.
                        if(GridManagement.MyInstance.CurrentLevel.IsLoading == false)
                        {
                            MyBlocks[i].IsFall = true;
                        }
                        else
                        {
                            MyBlocks[i].IsFall = false;
                        }
                    }
                    MyBlocks[i-1] = null; // clear previous slot
                    change = true;
                }
            }
                     
            // Slot 0 is refilled at the end of every pass, which is what lets the loop end with
            // the column full.
            if(MyBlocks[0] == null)
            {
                int index = Random.Range(0, CubePrefabs.Length);
                
                GameObject cube_obj = Instantiate( CubePrefabs[index] ) as GameObject;
                Block cube = cube_obj.GetComponent<Block>();
                
                MyBlocks[0] = cube;
             
				MyBlocks[0].MyCube.transform.parent = transform;
				// The new cube is parented to the emitter, and its scale and rotation are recorded
				// as OrigScale and OrigRot; the MyPos set here is replaced by the slot position
				// below.
				MyBlocks[0].MyCube.transform.localPosition = transform.localPosition;
				MyBlocks[0].MyCube.transform.localScale = cube_obj.transform.localScale;
				MyBlocks[0].OrigScale = MyBlocks[0].MyCube.transform.localScale;
				MyBlocks[0].MyCube.transform.localRotation = cube_obj.transform.localRotation;
				MyBlocks[0].OrigRot = MyBlocks[0].MyCube.transform.localRotation;
				MyBlocks[0].MyPos = transform.localPosition;
				MyBlocks[0].MyType = index;
				
				
				
				MyBlocks[0].MyEmitterIndex = 0;
				MyBlocks[0].IsFall = false;   
				
				IsMoved = false;
            }
		}
		
        // update position
		for(int i=0; i<NumberOfSlots; i++)
		{
		    if(MyBlocks[i] != null) 
		    {
				// Slot i sits (i+1) spacings along EmitDirection, so slot 0 is one spacing away
				// rather than on the emitter; for example, a spacing of 1.5 puts slot 2 at 4.5
				// units.
				MyBlocks[i].MyPos = transform.localPosition + EmitDirection * ((i+1) * SlotSpacing);
			}
		}
		
        if(GridManagement.MyInstance.CurrentLevel.IsLoading == false)
        {
		    // update moving pieces
		    for(int i=0; i<MyBlocks.Length-1; i++)
		    {
		        // A block that fell during this emit is charged with 2 when the block in the next
		        // slot did not fall.
		        if(MyBlocks[i] != null && MyBlocks[i].IsFall && MyBlocks[i+1].IsFall == false)
		        {
		            MyBlocks[i].Charge(2);
		        }
		    }
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position, new Vector3(1, 1, 1) );
		Gizmos.color = Color.white;
		
		Vector3 position = new Vector3();
		
		for(int i=0; i<NumberOfSlots; i++)
		{
			// Uses the same slot formula as Emit but with the world position, drawing one wire
			// cube per slot.
			position = transform.position + EmitDirection * ((i+1) * SlotSpacing);
			Gizmos.DrawWireCube( position, new Vector3(1, 1, 1) );
		}

	}
}
