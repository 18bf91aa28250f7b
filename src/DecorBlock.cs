/// <summary>
/// A plant; one that can grow grows a stage on each of its ticks while CanGrow allows it.
/// </summary>
public class DecorBlock : BaseBlock {
	public DecorBlock() {
		SetRandomlyTick(_isRandomlyTick: true);
	}

	public virtual bool CanGrow(BlockValue _blockValue) {
		return false;
	}

	public virtual void Grow(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue) {
	}

	public override void UpdateTick(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue) {
		if (CanGrow(_blockValue)) {
			Grow(_world, _blockPos.x, _blockPos.y, _blockPos.z, _blockValue);
		}
	}
}
