    public abstract class PowerLevelBlock : BaseBlock {
	protected PowerLevelBlock() {
		SetRandomlyTick(_isRandomlyTick: true);
	}

	/// <summary>
	/// No face can be crossed.
	/// </summary>
	public override bool CanCross(BlockValue _blockValue, BlockFace crossingFace) {
		return false;
	}

	public int GetPowerLevel(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue) {
		// Both overloads return -1 when the value belongs to a block with a different material.
		if (BaseBlock.list[_blockValue.type].material != material) {
			return -1;
		}
		return _blockValue.meta;
	}

	public int GetPowerLevel(IBlockAccess _blockAccess, int _x, int _y, int _z, BlockValue _blockValue) {
		if (BaseBlock.list[_blockValue.type].material != material) {
			return -1;
		}
		int level = _blockValue.meta;
		// This overload maps levels of 8 and above to 0; the GameWorld overload returns the raw
		// value.
		if (level >= 8) {
			level = 0;
		}
		return level;
	}

	public override int GetTickRate() {
		// Ticks every 40 when material.isWater is set, and otherwise not at all.
		if (material.isWater) {
			return 40;
		}
		return 0;
	}
}
