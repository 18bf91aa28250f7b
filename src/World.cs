using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game world: the chunk clusters with their blocks, the entities and the world tick. On a
/// client a block change goes to the server, which makes it and passes it on to its clients.
/// </summary>
public class World : GameWorld, IBlockAccess {
	private static readonly Vector3i[] neighbors = { new Vector3i(1, 0, 0), new Vector3i(-1, 0, 0), new Vector3i(0, 1, 0), new Vector3i(0, -1, 0), new Vector3i(0, 0, 1), new Vector3i(0, 0, -1), new Vector3i(0, 0, 0) };

	/// <summary>A randomly ticked block gets UpdateTick once in this many world ticks on average.</summary>
	private const int randomTickChance = 20;

	public List<ChunkCluster> ChunkClusters = new List<ChunkCluster>();

	public BlockInfoData BlockInfo;

	public SpawnPointList SpawnPoints = new SpawnPointList();

	public AudioManager audioManager = new AudioManager();

	/// <summary>The entities by id; threads that read it lock it.</summary>
	public readonly Dictionary<int, EntityAlive> Entities = new Dictionary<int, EntityAlive>();

	public EntityPlayerLocal localPlayer;

	private readonly GameManager gameManager;

	private readonly bool isRemote;

	private readonly System.Random rand = new System.Random();

	private int nextEntityId = 1;

	public World(GameManager _gameManager, bool _isRemote) {
		gameManager = _gameManager;
		isRemote = _isRemote;
		ChunkClusters.Add(new ChunkCluster(this, 0, 1, false, new Vector2i(), new Vector2i()));
	}

	public static int toChunkXZ(int _v) {
		return _v >> 4;
	}

	/// <summary>The chunk y of a block y.</summary>
	public static int toChunkY(int _y) {
		return _y >> 8;
	}

	/// <summary>A block x or z inside its chunk.</summary>
	public static int toBlockXZ(int _v) {
		return _v & 15;
	}

	public static Vector3i worldToBlockPos(Vector3 _pos) {
		return new Vector3i(BlockHelper.Fastfloor(_pos.x), BlockHelper.Fastfloor(_pos.y), BlockHelper.Fastfloor(_pos.z));
	}

	private Chunk getChunk(int _x, int _y, int _z) {
		if (_y < 0 || _y >= Chunk.Height) {
			return null;
		}
		return ChunkClusters[0].GetChunkSync(WorldChunkCache.MakeChunkKey(toChunkXZ(_x), toChunkXZ(_z)));
	}

	public override IChunk GetChunkSync(int _chunkX, int _chunkY, int _chunkZ) {
		return _chunkY == 0 ? ChunkClusters[0].GetChunkSync(WorldChunkCache.MakeChunkKey(_chunkX, _chunkZ)) : null;
	}

	public override BlockValue GetBlock(int _x, int _y, int _z) {
		Chunk chunk = getChunk(_x, _y, _z);
		return chunk == null ? BlockValue.Air : chunk.GetBlock(toBlockXZ(_x), _y, toBlockXZ(_z));
	}

	public override BlockValue GetBlock(Vector3i _blockPos) {
		return GetBlock(_blockPos.x, _blockPos.y, _blockPos.z);
	}

	public override void SetBlockRPC(Vector3i _blockPos, BlockValue _blockValue) {
		List<BlockChangeInfo> changes = new List<BlockChangeInfo> { new BlockChangeInfo(_blockPos, _blockValue) };
		if (isRemote) {
			gameManager.connectionManager.SendToServer(new SetBlockPacket(null, changes));
			return;
		}
		SetBlock(_blockPos, _blockValue);
		gameManager.SetBlocksOnClients(-1, new SetBlockPacket(null, changes));
	}

	/// <summary>
	/// Sets the block here and tells the blocks: when the type changes the old one is removed from
	/// its chunk and the new one added, then the new one hears of the change, then the six
	/// neighbours and the block itself as its own neighbour. Setting the value that is there
	/// already changes nothing.
	/// </summary>
	public void SetBlock(Vector3i _blockPos, BlockValue _blockValue) {
		Chunk chunk = getChunk(_blockPos.x, _blockPos.y, _blockPos.z);
		if (chunk == null) {
			return;
		}
		BlockValue old = chunk.GetBlock(toBlockXZ(_blockPos.x), _blockPos.y, toBlockXZ(_blockPos.z));
		if (old.Equals(_blockValue)) {
			return;
		}
		chunk.SetBlock(toBlockXZ(_blockPos.x), _blockPos.y, toBlockXZ(_blockPos.z), _blockValue);
		BaseBlock block = BaseBlock.list[_blockValue.type];
		if (old.type != _blockValue.type) {
			BaseBlock.list[old.type].OnBlockRemovedFromChunk(this, chunk, _blockPos.x, _blockPos.y, _blockPos.z, old);
			block.OnBlockAddedToChunk(this, chunk, _blockPos.x, _blockPos.y, _blockPos.z, _blockValue);
		}
		block.OnBlockChanged(this, _blockPos.x, _blockPos.y, _blockPos.z, old, _blockValue);
		foreach (Vector3i offset in neighbors) {
			Vector3i pos = new Vector3i(_blockPos.x + offset.x, _blockPos.y + offset.y, _blockPos.z + offset.z);
			BaseBlock.list[GetBlock(pos).type].OnNeighborBlockChanged(this, pos, _blockValue, old, _blockPos);
		}
	}

	/// <summary>
	/// A player places a block.
	/// </summary>
	public void PlaceBlock(Vector3i _blockPos, BlockValue _blockValue, EntityPlayer2 _player) {
		BaseBlock block = BaseBlock.list[_blockValue.type];
		_blockValue = block.GetPlacementValue(_blockValue, rand);
		SetBlockRPC(_blockPos, _blockValue);
		// A client's own world takes the block too, so that its tile entity takes the owner.
		if (isRemote) {
			SetBlock(_blockPos, _blockValue);
		}
		block.OnBlockPlacedBy(this, _blockPos, _blockValue, _player);
		block.SetOwnerOnPlace(this, _blockPos, _blockValue, _player);
	}

	/// <summary>
	/// An entity breaks a block.
	/// </summary>
	public void DestroyBlock(Vector3i _blockPos, int _entityId) {
		BlockValue blockValue = GetBlock(_blockPos);
		BaseBlock.list[blockValue.type].OnBlockDestroyed(this, _blockPos, blockValue, _entityId);
		SetBlockRPC(_blockPos, BlockValue.Air);
	}

	/// <summary>
	/// A player's use key on a block that offers activation, with the command chosen among the
	/// block's enabled ones. Returns whether the block did something.
	/// </summary>
	public bool ActivateBlock(Vector3i _blockPos, int _commandIdx, EntityPlayer2 _player) {
		BlockValue blockValue = GetBlock(_blockPos);
		BaseBlock block = BaseBlock.list[blockValue.type];
		BlockActivationCommand[] commands = block.GetBlockActivationCommands(this, blockValue, _blockPos, _player);
		if (block.GetActivationText(this, blockValue, _blockPos, _player) == null || _commandIdx < commands.Length && !commands[_commandIdx].enabled) {
			return false;
		}
		return block.OnBlockActivatedCommand(_commandIdx, this, _blockPos, 0, blockValue, _player);
	}

	public override TileEntity GetTileEntity(Vector3i _blockPos) {
		return getChunk(_blockPos.x, _blockPos.y, _blockPos.z)?.GetTileEntity(new Vector3i(toBlockXZ(_blockPos.x), _blockPos.y, toBlockXZ(_blockPos.z)));
	}

	public TileEntity GetTileEntity(int _entityId) {
		foreach (Chunk chunk in ChunkClusters[0].GetChunkArrayCopySync()) {
			foreach (TileEntity tileEntity in chunk.tileEntities.Values) {
				if (tileEntity.entityId == _entityId) {
					return tileEntity;
				}
			}
		}
		return null;
	}

	public override float GetLightBrightness(Vector3i _blockPos) {
		Chunk chunk = getChunk(_blockPos.x, _blockPos.y, _blockPos.z);
		return chunk == null ? 0f : chunk.GetLightBrightness(toBlockXZ(_blockPos.x), _blockPos.y, toBlockXZ(_blockPos.z));
	}

	public override System.Random GetRand() {
		return rand;
	}

	public override bool IsEditor() {
		return GameManager.IsEditMode;
	}

	public bool IsRemote() {
		return isRemote;
	}

	public override GameManager GetGameManager() {
		return gameManager;
	}

	public override EntityAlive GetEntity(int _entityId) {
		EntityAlive entity;
		Entities.TryGetValue(_entityId, out entity);
		return entity;
	}

	public EntityPlayer2 GetLocalPlayer() {
		return localPlayer;
	}

	public int GetLocalPlayerId() {
		return localPlayer.entityId;
	}

	/// <summary>
	/// Adds the entity to the world; one without an id is given the next one.
	/// </summary>
	public void AddEntity(EntityAlive _entity) {
		lock (Entities) {
			if (_entity.entityId == 0) {
				_entity.entityId = nextEntityId++;
			}
			_entity.world = this;
			Entities[_entity.entityId] = _entity;
		}
	}

	public void RemoveEntity(int _entityId) {
		lock (Entities) {
			Entities.Remove(_entityId);
		}
	}

	/// <summary>
	/// One world tick: on the server the blocks whose tick rate divides the world time, and at
	/// random the randomly ticked blocks without a tick rate, get UpdateTick; everywhere the tile
	/// entities do, and a tile entity's change goes from a client to the server, or from the
	/// server to its clients.
	/// </summary>
	public void Tick() {
		ulong worldTime = GameClock.Instance.WorldTicks;
		foreach (Chunk chunk in ChunkClusters[0].GetChunkArrayCopySync()) {
			if (!isRemote) {
				foreach (Vector3i pos in new List<Vector3i>(chunk.tickedBlocks)) {
					BlockValue blockValue = chunk.GetBlock(pos.x, pos.y, pos.z);
					BaseBlock block = BaseBlock.list[blockValue.type];
					int tickRate = block.GetTickRate();
					if (tickRate > 0 ? worldTime % (ulong)tickRate == 0 : block.isRandomlyTick && rand.Next(randomTickChance) == 0) {
						block.UpdateTick(this, new Vector3i(chunk.X * Chunk.Size + pos.x, pos.y, chunk.Z * Chunk.Size + pos.z), blockValue);
					}
				}
			}
			foreach (TileEntity tileEntity in new List<TileEntity>(chunk.tileEntities.Values)) {
				tileEntity.UpdateTick(this);
				if (tileEntity.isChangeUnsent) {
					tileEntity.isChangeUnsent = false;
					if (isRemote) {
						gameManager.connectionManager.SendToServer(new TileEntityPacket(tileEntity));
					} else {
						gameManager.connectionManager.SendToAllConnectedClients(1, new TileEntityPacket(tileEntity));
					}
				}
			}
		}
	}
}
