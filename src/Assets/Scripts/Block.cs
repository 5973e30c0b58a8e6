/*
 * Finds uncharged blocks of the same type next to this one for a MoveValidator, eases its cube
 * toward MyPos, and once charged or damaged, shakes, then after BlockRemoveRate seconds scores 10
 * points, fires the charged explosion and destroys itself. Neighbours are read from the parent
 * BlockEmitter's MyBlocks and from the current level's other emitters, so a block must be a child
 * of an emitter.
 */
using UnityEngine;

public class Block : BlockBase
{
    public GameObject MyCube;
    public Vector3 OrigScale;
    public Quaternion OrigRot;
    public int MyType;
    public int MyEmitterIndex;
    public bool IsFall;
    public bool IsCharged;
    public float ChargeTime;
    public float Damage;
    
    void Awake()
    {
        MyCube = gameObject;
    }
    
    // charges the group of touching blocks of this type when it is at least 'required' large
    public bool Charge(int required)
    {
        // The validator gets the required size first and this block as its seed. A word can show
        // only when EndValidation reports a match.
        MoveValidator validator = new MoveValidator();
        validator.BeginValidation(required);
        validator.AddBlock(this);
        bool matched = validator.EndValidation();
        
        if(matched && Random.Range(0f, 1f) < GridManagement.MyInstance.WordChance)
        {
            WordController.MyInstance.ShowWord(GridManagement.MyInstance.TouchPos);
        }
        return matched;
    }
    
    // hands the validator every uncharged block of this type above, below and beside this one
    public void CheckBlock(MoveValidator validator)
    {
        BlockEmitter emitter = transform.parent.GetComponent<BlockEmitter>();
        
        CheckSlot(validator, emitter, MyEmitterIndex - 1);
        CheckSlot(validator, emitter, MyEmitterIndex + 1);
        
        foreach(BlockEmitter other in GridManagement.MyInstance.CurrentLevel.EmitterArray)
        {
            // Counts only emitters whose MyPos lies one GridSpacing away, within 0.01. With
            // spacing 1, emitters at x 0 and 1 count, while diagonal ones at 1.41 do not.
            if(other != emitter && Mathf.Abs(Vector3.Distance(other.MyPos, emitter.MyPos) - GridManagement.MyInstance.GridSpacing) < 0.01f)
            {
                CheckSlot(validator, other, MyEmitterIndex);
            }
        }
    }
    
    void CheckSlot(MoveValidator validator, BlockEmitter emitter, int index)
    {
        if(index < 0 || index >= emitter.MyBlocks.Length)
        {
            return;
        }
        
        Block block = emitter.MyBlocks[index];
        if(block != null && block.MyType == MyType && !block.IsCharged)
        {
            validator.AddBlock(block);
        }
    }
    
    public void UpdatePosition()
    {
        MyCube.transform.localPosition = Vector3.Lerp(MyCube.transform.localPosition, MyPos, GridManagement.MyInstance.CubeSpeed);
    }
    
    public override void UpdateBlock()
    {
        if(Damage > 0f)
        {
            IsCharged = true;
        }
        
        if(!IsCharged)
        {
            return;
        }
        
        ShakeCube shake = GetComponent<ShakeCube>();
        if(shake != null)
        {
            shake.DoShake(null);
        }
        
        ChargeTime += Time.deltaTime;
        
        // ChargeTime only ever grows here, so with a rate of 0.3 a charged block explodes once 0.3
        // s of frame time has built up.
        if(ChargeTime >= GridManagement.MyInstance.BlockRemoveRate)
        {
            GridManagement.MyInstance.AddPoints(10);
            GridManagement.MyInstance.ChargedExploSystem.transform.position = transform.position;
            GridManagement.MyInstance.ChargedExploSystem.Emit(1);
            Destroy(gameObject);
        }
    }
}
