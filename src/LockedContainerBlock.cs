    /// <summary>
    /// Container whose tile entity is created and removed alongside the block in its chunk. The
    /// light and particles follow meta.
    /// </summary>
    public class LockedContainerBlock : TileEntityBlockBase {
	public LockedContainerBlock() {

	}

	/// <summary>
	/// The empty override replaces the base placement behaviour; the tile entity comes from
	/// OnBlockAddedToChunk instead.
	/// </summary>
	public override void OnBlockPlacedBy(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, EntityPlayer2 _ea) {}

	public override void OnBlockAddedToChunk(GameWorld world, Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue) {
		base.OnBlockAddedToChunk(world, _chunk, _x, _y, _z, _blockValue);
		LockedTileEntity tileEntity = new LockedTileEntity(_chunk);
		// Stores a chunk-local position: x and z pass through World.toBlockXZ and y is kept.
		// Removal uses the same conversion to find the tile entity again.
		tileEntity.localChunkPos = new Vector3i(World.toBlockXZ(_x), _y, World.toBlockXZ(_z));
		_chunk.AddTileEntity(tileEntity);
	}

	public override void OnBlockRemovedFromChunk(GameWorld world, Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue) {
		base.OnBlockRemovedFromChunk(world, _chunk, _x, _y, _z, _blockValue);
		_chunk.RemoveTileEntityAt<LockedTileEntity>(world, new Vector3i(World.toBlockXZ(_x), _y, World.toBlockXZ(_z)));
	}

	public override byte GetLightValue(BlockValue _blockValue) {
		// Any non-zero meta gives full brightness 15; zero gives no light.
		if (_blockValue.meta == 0) {
			return 0;
		}
		return 15;
	}

	public override void OnBlockChanged(GameWorld _world, int _x, int _y, int _z, BlockValue _oldBlockValue, BlockValue _newBlockValue) {
		base.OnBlockChanged(_world, _x, _y, _z, _oldBlockValue, _newBlockValue);
		// Particles are synced on every block change so they track the current meta.
		checkParticles(_world, _x, _y, _z, _newBlockValue);
	}

	public override bool OnBlockActivated(GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		// This is a direct cast, so a tile entity of a different type at this position throws
		// rather than yielding null.
		LockedTileEntity tileEntity = (LockedTileEntity)_world.GetTileEntity(_blockPos);
		if (tileEntity == null) {
			return false;
		}
		// Clears aiming, then asks the game manager to lock the tile entity for this player by its
		// world position and entity id. Returning true reports the activation as handled.
		_player.AimingGun = false;
		Vector3i tePos = tileEntity.ToWorldPos();
		_world.GetGameManager().TELockServer(tePos.x, tePos.y, tePos.z, tileEntity.entityId, _player.entityId);
		return true;
	}

	public bool isLocked;

	protected int lootList;

	protected override void checkParticles(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue) {
		Vector3i pos = new Vector3i(_x, _y, _z);
		bool particleOnServer = _world.GetGameManager().HasBlockParticleEffect(pos);
		// Particles are added only when meta is non-zero and none exist yet, and removed only when
		// meta is zero and some exist. Repeated calls with the same meta therefore change nothing.
		if (_blockValue.meta != 0 && !particleOnServer) {
			addParticles(_world, _x, _y, _z, _blockValue);
		} else if (_blockValue.meta == 0 && particleOnServer) {
			removeParticles(_world, _x, _y, _z, _blockValue);
		}
	}

	private BlockActivationCommand[] activationCommands = new BlockActivationCommand[1]
	{
		new BlockActivationCommand("open", "fire", _enabled: true)
	};

	/// <summary>
	/// Gives the same prompt whatever the lock state or player, leaving {0} for the caller to fill.
	/// </summary>
	public override string GetActivationText(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		return "Press <{0}> to use";
	}

	public override bool OnBlockActivatedCommand(int _indexInBlockActivationCommands, GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		// Only index 0, the single open command, is handled; any other index returns false without
		// activating.
		if (_indexInBlockActivationCommands != 0) {
			return false;
		}
		return OnBlockActivated(_world, _blockPos, _cIdx, _blockValue, _player);
	}

	public override BlockActivationCommand[] GetBlockActivationCommands(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		return activationCommands;
	}
}
