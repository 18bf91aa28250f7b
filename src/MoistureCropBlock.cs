    /// <summary>
    /// Soil block that ticks randomly. Near water its meta is set to 7. Away from water it drops by
    /// one per tick, and at 0 it reverts to turnsInto unless a growable plant sits directly on top.
    /// Stepping on it reverts it one time in ten. A non-empty block placed above that is not
    /// allowedOnFarmland also reverts it.
    /// </summary>
    public class MoistureCropBlock : BaseBlock {
	public MoistureCropBlock() {
		SetRandomlyTick(_isRandomlyTick: true);
	}

	public override void UpdateTick(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue) {
		// Reads the block afresh from the world instead of using _blockValue. Near water it writes
		// back only when meta is not already 7.
		BlockValue block = _world.GetBlock(_blockPos);
		if (IsNearWater(_world, _blockPos.x, _blockPos.y, _blockPos.z)) {
			if (block.meta != 7) {
				block.meta = 7;
				block.meta2 = 1;
				_world.SetBlockRPC(_blockPos, block);
			}
		} else if (block.meta > 0) {
			block.meta = (byte)(block.meta - 1);
			block.meta2 = 0;
			_world.SetBlockRPC(_blockPos, block);
		} else if (!HasPlantAbove(_world, _blockPos.x, _blockPos.y, _blockPos.z)) {
			RevertBlock(_world, _blockPos);
		}
	}

	public override void OnEntityStepped(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue, EntityAlive entity) {
		base.OnEntityStepped(_world, _x, _y, _z, _blockValue, entity);
		if (_world.GetRand().Next(10) == 0) {
			RevertBlock(_world, new Vector3i(_x, _y, _z));
		}
	}

	private bool HasPlantAbove(GameWorld world, int x, int y, int z) {
		// With radius 0 the loops check only the single block directly above.
		int radius = 0;
		for (int i = x - radius; i <= x + radius; i++) {
			for (int j = z - radius; j <= z + radius; j++) {
				if (BaseBlock.list[world.GetBlock(i, y + 1, j).type].HasTag(BlockTags.GrowablePlant)) {
					return true;
				}
			}
		}
		return false;
	}

	private bool IsNearWater(GameWorld world, int x, int y, int z) {
		// Scans a 9 by 9 area, with x and z each within 4, at the block's own level and one above:
		// at most 162 blocks.
		for (int i = x - 4; i <= x + 4; i++) {
			for (int j = y; j <= y + 1; j++) {
				for (int k = z - 4; k <= z + 4; k++) {
					if (BaseBlock.list[world.GetBlock(i, j, k).type].material.isWater) {
						return true;
					}
				}
			}
		}
		return false;
	}

	private void RevertBlock(GameWorld world, Vector3i blockPos) {
		world.SetBlockRPC(blockPos, turnsInto);
	}

	public override void OnNeighborBlockChanged(GameWorld _world, Vector3i _myBlockPos, BlockValue _newNeighborBlockValue, BlockValue _oldNeighborBlockValue, Vector3i _blockPosThatChanged) {
		base.OnNeighborBlockChanged(_world, _myBlockPos, _newNeighborBlockValue, _oldNeighborBlockValue, _blockPosThatChanged);
		int typeAbove = _world.GetBlock(_myBlockPos.x, _myBlockPos.y + 1, _myBlockPos.z).type;
		// Any non-empty block above without the allowedOnFarmland flag reverts the soil.
		if (typeAbove != 0 && !BaseBlock.list[typeAbove].material.allowedOnFarmland) {
			RevertBlock(_world, _myBlockPos);
		}
	}
}
