/*
 * Gathers a group of blocks through mutual calls. AddBlock passes this validator to
 * block.CheckBlock, which can call AddBlock again. EndValidation then charges the group only if it
 * reached RequiredMatch.
 */
using System;
using System.Collections.Generic;

public class MoveValidator {
	public List<Block> Blocks;
	public int AdjacentCount;
	public int RequiredMatch;
	
	public void BeginValidation (int Req) {
		RequiredMatch = Req;
		Blocks = new List<Block>();
	}
	
	public void AddBlock(Block block) {
		if (!Blocks.Contains (block)) {
			Blocks.Add (block);
			block.CheckBlock (this);
		}
	}
	
	public bool EndValidation () {
		
		if (Blocks.Count >= RequiredMatch) {
			float DecayRate = 0;
			foreach(Block block in Blocks) {
				if(!block.IsCharged) {
					block.IsCharged = true;
					// Staggers the charge times. The first uncharged block loses 0, the second
					// 0.1, the third 0.2. Blocks that are already charged do not advance the
					// offset.
					block.ChargeTime -= DecayRate;
					DecayRate+= 0.1f;
				}
			}
			Blocks.Clear();
			
			return true;
		} else {
			Blocks.Clear();
			return false;
		}
	}
	
}
