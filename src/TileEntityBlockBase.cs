/// <summary>
/// A block with a tile entity. Its particles follow each change of the block through the game
/// manager.
/// </summary>
public class TileEntityBlockBase : BaseBlock {
	public override void OnBlockChanged(GameWorld _world, int _x, int _y, int _z, BlockValue _oldBlockValue, BlockValue _newBlockValue) {
		base.OnBlockChanged(_world, _x, _y, _z, _oldBlockValue, _newBlockValue);
		checkParticles(_world, _x, _y, _z, _newBlockValue);
	}

	protected virtual void checkParticles(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue) {
	}

	protected void addParticles(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue) {
		_world.GetGameManager().SpawnBlockParticleEffect(new Vector3i(_x, _y, _z));
	}

	protected void removeParticles(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue) {
		_world.GetGameManager().RemoveBlockParticleEffect(new Vector3i(_x, _y, _z));
	}
}
