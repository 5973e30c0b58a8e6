/*
 * Serializable pair of an index and a BlockBase slot.
 */
using UnityEngine;

[System.Serializable]
public class RemoveData
{
    public int Index;
    public BlockBase Slot;
}
