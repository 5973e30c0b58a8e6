/*
 * Builds a GridSizeX by GridSizeZ grid of emitter instances under this object, centred on it, and
 * keeps them in EmitterArray. It also runs in the editor, where ticking UpdateArray triggers one
 * rebuild on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class EmitterGroup : MonoBehaviour
{
    public GameObject EmitterPrefab;
    public int GridSizeX;
    public int GridSizeZ;
    public int Slots;
    public float Spacing;
    public bool UpdateArray = false;
    
    public List<BlockEmitter> EmitterArray = new List<BlockEmitter>();
    
    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
        if(UpdateArray)
        {
            UpdateArray = false;
            InitGroup();
        }
    }
    
    public void InitGroup()
    {
        // cleanup old array
        for(int i=0; i<EmitterArray.Count; i++)
        {
            // DestroyImmediate is used because the rebuild can run in edit mode, where deferred
            // Destroy cannot be used.
            if (EmitterArray[i] != null) DestroyImmediate(EmitterArray[i].gameObject);
        }
        EmitterArray.Clear();
        
        // Half the span of GridSize+1 spacings centres the grid: with 3 columns and a spacing of 2
        // the offset is 4, which gives x positions of -2, 0 and 2.
        Vector3 offset = new Vector3((GridSizeX+1) * Spacing, 0, (GridSizeZ+1) * Spacing) * 0.5f;
        
        for(int x=0; x<GridSizeX; x++)
        {
            for(int z=0; z<GridSizeZ; z++)
            {
                GameObject emiter_obj = Instantiate( EmitterPrefab ) as GameObject;
                BlockEmitter emitter = emiter_obj.GetComponent<BlockEmitter>();
                
                // Only the slot count is set here; the slot array itself is created by
                // InitEmitter, not in this method.
                emitter.NumberOfSlots = Slots;
                
                emiter_obj.transform.parent = transform;  
                emiter_obj.transform.localPosition = (new Vector3((x + 1) * Spacing, 0, (z + 1) * Spacing)) - offset;
                emiter_obj.transform.localRotation = Quaternion.identity;
                emitter.MyPos = emiter_obj.transform.localPosition;
                
                emitter.gameObject.SetActive(true);
                
                EmitterArray.Add(emitter);
            }
        }
    }
    
    public List<BlockEmitter> GetEmitters()
    {
        return EmitterArray;
    }
}
