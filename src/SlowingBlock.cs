/*
 * Block that slows entities touching it: each collision lowers their speed. Its collision and ray
 * bounds are inset by 0.0625 on every side except the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlowingBlock : BaseBlock {
	public SlowingBlock() {
		
	}

	public override void AddCollisionBounds(BlockValue _blockValue, int _x, int _y, int _z, float _distortedY, List<Bounds> _result) {
		// For a block at (0, 0, 0), the box runs from (0.0625, 0, 0.0625) to (0.9375, 0.9375,
		// 0.9375), so the top is lowered as well.
		float inset = 0.0625f;
		_result.Add(BlockBounds.FromMinMax(_x + inset, _y, _z + inset, _x + 1 - inset, _y + 1 - inset, _z + 1 - inset));
	}

	public override IList<Bounds> GetRayIntersectBounds(BlockValue _blockValue, Vector3 _blockPos) {
		BaseBlock.staticList_IntersectRayWithBlockList.Clear();
		AddCollisionBounds(_blockValue, (int)_blockPos.x, (int)_blockPos.y, (int)_blockPos.z, 0f, BaseBlock.staticList_IntersectRayWithBlockList);
		return BaseBlock.staticList_IntersectRayWithBlockList;
	}

	public override bool OnEntityCollided(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue, EntityAlive _e) {
		// Each collision cuts speed by 5 but never below 0.
		_e.speed = Mathf.Max(_e.speed - 5f, 0f);
		return true;
	}
}
