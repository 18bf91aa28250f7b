using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kind of block. The registry list holds one instance for each block type id; the world
/// tells a block what happens to it through the virtual hooks, which do nothing here unless said.
/// </summary>
public class BaseBlock {
	/// <summary>The blocks by type id.</summary>
	public static BaseBlock[] list = new BaseBlock[256];

	public static List<Bounds> staticList_IntersectRayWithBlockList = new List<Bounds>();

	public string name;

	/// <summary>This block's type id.</summary>
	public int blockID;

	public BlockProperties Properties = new BlockProperties();

	/// <summary>The block this one turns into.</summary>
	public BlockValue turnsInto;

	public BlockMaterial material;

	public bool fd0092;

	public int Mass;

	public Dictionary<EnumDropEvent, List<DropEntry>> itemsToDrop = new Dictionary<EnumDropEvent, List<DropEntry>>();

	/// <summary>Whether every world tick runs UpdateTick on this block.</summary>
	public bool isRandomlyTick;

	private BlockTags tags;

	private byte lightValue;

	public class DropEntry {
		/// <summary>The item's name.</summary>
		public string name;

		/// <summary>How many.</summary>
		public int count;
	}

	/// <summary>
	/// Reads the block's properties, once every block is in the registry.
	/// </summary>
	public virtual void Initialize() {
		Dictionary<string, string> values = Properties.Values;
		string value;
		material = BlockMaterial.materials[values.TryGetValue("Material", out value) ? value : "air"];
		if (values.TryGetValue("TurnsInto", out value)) {
			turnsInto = new BlockValue { type = Array.Find(list, b => b?.name == value).blockID };
		}
		if (values.TryGetValue("Mass", out value)) {
			Mass = int.Parse(value);
		}
		if (values.TryGetValue("Light", out value)) {
			lightValue = byte.Parse(value);
		}
		if (values.TryGetValue("Tags", out value)) {
			tags = Enum.Parse<BlockTags>(value);
		}
	}

	public bool HasTag(BlockTags _tag) {
		return (tags & _tag) != 0;
	}

	protected void SetRandomlyTick(bool _isRandomlyTick) {
		isRandomlyTick = _isRandomlyTick;
	}

	/// <summary>
	/// The middle of the given face, from the block's lower corner.
	/// </summary>
	public Vector3 GetFaceCenter(BlockValue _blockValue, BlockFace _face) {
		switch (_face) {
			case BlockFace.Top:
				return new Vector3(0.5f, 1f, 0.5f);
			case BlockFace.Bottom:
				return new Vector3(0.5f, 0f, 0.5f);
			case BlockFace.North:
				return new Vector3(0.5f, 0.5f, 1f);
			case BlockFace.South:
				return new Vector3(0.5f, 0.5f, 0f);
			case BlockFace.East:
				return new Vector3(1f, 0.5f, 0.5f);
			default:
				return new Vector3(0f, 0.5f, 0.5f);
		}
	}

	/// <summary>
	/// Drops the block's harvest at the block, moved by the given offset.
	/// </summary>
	public virtual void DropHarvest(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, float _lightBrightness, Vector3 _dropOffset, int _entityId) {
		List<DropEntry> drops;
		if (!itemsToDrop.TryGetValue(EnumDropEvent.Harvest, out drops)) {
			return;
		}
		foreach (DropEntry drop in drops) {
			_world.GetGameManager().DropEntityItemServer((int)ItemBase.GetItem(drop.name).rawData, drop.count, new Vector3(_blockPos.x, _blockPos.y, _blockPos.z), Vector3.zero, _dropOffset, DropTypes.Harvest, _entityId);
		}
	}

	public virtual byte GetLightValue(BlockValue _blockValue) {
		return lightValue;
	}

	public virtual bool CanCross(BlockValue _blockValue, BlockFace crossingFace) {
		return true;
	}

	public virtual int GetTickRate() {
		return 0;
	}

	public virtual bool IsAttachable() {
		return false;
	}

	public virtual BlockFace GetAttachFace() {
		return BlockFace.Bottom;
	}

	public virtual BlockValue GetPlacementValue(BlockValue _blockValue, System.Random _random) {
		return _blockValue;
	}

	public virtual void AddCollisionBounds(BlockValue _blockValue, int _x, int _y, int _z, float _distortedY, List<Bounds> _result) {
		_result.Add(BlockBounds.FromMinMax(_x, _y, _z, _x + 1, _y + 1, _z + 1));
	}

	public virtual IList<Bounds> GetRayIntersectBounds(BlockValue _blockValue, Vector3 _blockPos) {
		staticList_IntersectRayWithBlockList.Clear();
		AddCollisionBounds(_blockValue, (int)_blockPos.x, (int)_blockPos.y, (int)_blockPos.z, 0f, staticList_IntersectRayWithBlockList);
		return staticList_IntersectRayWithBlockList;
	}

	public virtual void UpdateTick(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue) {
	}

	public virtual void OnEntityStepped(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue, EntityAlive entity) {
	}

	/// <summary>Returns whether the block took note of the entity.</summary>
	public virtual bool OnEntityCollided(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue, EntityAlive _e) {
		return false;
	}

	public virtual void OnNeighborBlockChanged(GameWorld _world, Vector3i _myBlockPos, BlockValue _newNeighborBlockValue, BlockValue _oldNeighborBlockValue, Vector3i _blockPosThatChanged) {
	}

	public virtual void OnBlockPlacedBy(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, EntityPlayer2 _ea) {
	}

	public virtual void SetOwnerOnPlace(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, EntityPlayer2 _ea) {
	}

	/// <summary>
	/// A block whose definition names a tile entity type brings one into its chunk.
	/// </summary>
	public virtual void OnBlockAddedToChunk(GameWorld world, Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue) {
		string type;
		if (Properties.Values.TryGetValue("TileEntity", out type)) {
			TileEntity tileEntity = TileEntity.Instantiate(Enum.Parse<TileEntityType>(type), _chunk);
			tileEntity.localChunkPos = new Vector3i(World.toBlockXZ(_x), _y, World.toBlockXZ(_z));
			_chunk.AddTileEntity(tileEntity);
		}
	}

	public virtual void OnBlockRemovedFromChunk(GameWorld world, Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue) {
		if (Properties.Values.ContainsKey("TileEntity")) {
			_chunk.RemoveTileEntityAt<TileEntity>(world, new Vector3i(World.toBlockXZ(_x), _y, World.toBlockXZ(_z)));
		}
	}

	public virtual void OnBlockChanged(GameWorld _world, int _x, int _y, int _z, BlockValue _oldBlockValue, BlockValue _newBlockValue) {
	}

	public virtual void OnBlockDestroyed(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, int _entityId) {
	}

	public virtual string GetActivationText(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		return null;
	}

	public virtual BlockActivationCommand[] GetBlockActivationCommands(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		return new BlockActivationCommand[0];
	}

	/// <summary>Any command activates the block.</summary>
	public virtual bool OnBlockActivatedCommand(int _indexInBlockActivationCommands, GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		return OnBlockActivated(_world, _blockPos, _cIdx, _blockValue, _player);
	}

	public virtual bool OnBlockActivated(GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		return false;
	}
}
