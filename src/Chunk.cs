using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of 16 x 256 x 16 blocks with its tile entities, block models, light and mesh. Its
/// flags say which steps it still needs and whether a thread or the copy to the engine holds it.
/// </summary>
public class Chunk : IChunk {
	public const int Size = 16;

	public const int Height = 256;

	public readonly int X;

	public readonly int Z;

	public readonly long Key;

	private readonly BlockValue[] blocks = new BlockValue[Size * Height * Size];

	public readonly Dictionary<Vector3i, TileEntity> tileEntities = new Dictionary<Vector3i, TileEntity>();

	private readonly Dictionary<Vector3i, EntityBlockCreationData> blockEntities = new Dictionary<Vector3i, EntityBlockCreationData>();

	/// <summary>Where the blocks are that the world tick runs, in chunk coordinates.</summary>
	public readonly HashSet<Vector3i> tickedBlocks = new HashSet<Vector3i>();

	/// <summary>The height of the first block in each column that the sky lights.</summary>
	private readonly int[] heightMap = new int[Size * Size];

	private Transform blockEntityParent;

	public VoxelMeshLayer[] meshLayers;

	public volatile bool NeedsLightCalculation = true;

	public volatile bool NeedsRegeneration = true;

	public volatile bool NeedsDecoration;

	public volatile bool NeedsCopying;

	public volatile bool NeedsOnlyCollisionMesh;

	public volatile bool IsCollisionMeshGenerated;

	public volatile bool bBuilderFailed;

	public volatile bool CopyingInProgress;

	public volatile bool UnloadingInProgress;

	public volatile bool InProgressLighting;

	public volatile bool InProgressRegenerating;

	/// <summary>Whether the chunk differs from what the generator makes.</summary>
	public bool isModified;

	public Chunk(int _x, int _z) {
		X = _x;
		Z = _z;
		Key = WorldChunkCache.MakeChunkKey(_x, _z);
	}

	public bool IsLockedExceptUnloading {
		get { return CopyingInProgress || InProgressLighting || InProgressRegenerating; }
	}

	public bool IsLocked {
		get { return IsLockedExceptUnloading || UnloadingInProgress; }
	}

	public BlockValue GetBlock(int _x, int _y, int _z) {
		return blocks[(_y * Size + _z) * Size + _x];
	}

	/// <summary>
	/// Sets a block by chunk coordinates and keeps the chunk's own records of it; telling the
	/// blocks is the world's part.
	/// </summary>
	public void SetBlock(int _x, int _y, int _z, BlockValue _blockValue) {
		blocks[(_y * Size + _z) * Size + _x] = _blockValue;
		Vector3i pos = new Vector3i(_x, _y, _z);
		BaseBlock block = BaseBlock.list[_blockValue.type];
		if (block.isRandomlyTick || block.GetTickRate() > 0) {
			tickedBlocks.Add(pos);
		} else {
			tickedBlocks.Remove(pos);
		}
		string model;
		EntityBlockCreationData blockEntity;
		bool hasModel = block.Properties.Values.TryGetValue("Model", out model);
		if (blockEntities.TryGetValue(pos, out blockEntity) && blockEntity.model != model) {
			blockEntities.Remove(pos);
			hideBlockEntity(blockEntity);
			blockEntity = null;
		}
		if (hasModel && blockEntity == null) {
			blockEntity = new EntityBlockCreationData { model = model };
			blockEntities[pos] = blockEntity;
			if (blockEntityParent != null) {
				showBlockEntity(pos, blockEntity);
			}
		}
		isModified = true;
		NeedsLightCalculation = true;
		NeedsRegeneration = true;
	}

	public TileEntity GetTileEntity(Vector3i _localPos) {
		TileEntity tileEntity;
		tileEntities.TryGetValue(_localPos, out tileEntity);
		return tileEntity;
	}

	public void AddTileEntity(TileEntity _tileEntity) {
		tileEntities[_tileEntity.localChunkPos] = _tileEntity;
	}

	public void RemoveTileEntityAt<T>(GameWorld _world, Vector3i _localPos) where T : TileEntity {
		if (GetTileEntity(_localPos) is T) {
			tileEntities.Remove(_localPos);
		}
	}

	public EntityBlockCreationData GetBlockEntity(Vector3i _blockPos) {
		EntityBlockCreationData blockEntity;
		blockEntities.TryGetValue(new Vector3i(World.toBlockXZ(_blockPos.x), _blockPos.y, World.toBlockXZ(_blockPos.z)), out blockEntity);
		return blockEntity;
	}

	/// <summary>
	/// The chunk is shown: its block models get their transforms under the given parent.
	/// </summary>
	public void OnDisplay(World _world, Transform _blockEntityParent, ChunkCluster _chunkCluster) {
		blockEntityParent = _blockEntityParent;
		foreach (KeyValuePair<Vector3i, EntityBlockCreationData> pair in blockEntities) {
			if (!pair.Value.bHasTransform) {
				showBlockEntity(pair.Key, pair.Value);
			}
		}
	}

	public void OnHide() {
		blockEntityParent = null;
		foreach (EntityBlockCreationData blockEntity in blockEntities.Values) {
			hideBlockEntity(blockEntity);
		}
	}

	/// <summary>
	/// The chunk leaves the world: it is hidden and its mesh goes back to the pool.
	/// </summary>
	public void OnUnload(World _world) {
		OnHide();
		VoxelMeshLayer[] layers = meshLayers;
		meshLayers = null;
		if (layers != null) {
			foreach (VoxelMeshLayer layer in layers) {
				ChunkMemoryPools.poolVML.Free(layer);
			}
		}
	}

	private void showBlockEntity(Vector3i _pos, EntityBlockCreationData _blockEntity) {
		// A blank stand-in for the model's art; its light is the only part that the blocks reach.
		GameObject model = new GameObject(_blockEntity.model);
		model.transform.parent = blockEntityParent;
		model.transform.position = new Vector3(X * Size + _pos.x, _pos.y, Z * Size + _pos.z);
		GameObject light = new GameObject("Light");
		light.AddComponent<LightLOD>();
		light.transform.parent = model.transform;
		_blockEntity.transform = model.transform;
		_blockEntity.bHasTransform = true;
	}

	private static void hideBlockEntity(EntityBlockCreationData _blockEntity) {
		if (_blockEntity.bHasTransform) {
			Object.Destroy(_blockEntity.transform.gameObject);
			_blockEntity.transform = null;
			_blockEntity.bHasTransform = false;
		}
	}

	/// <summary>
	/// Lights the chunk from the sky: each column is lit down to its first block.
	/// </summary>
	public void Light() {
		for (int z = 0; z < Size; z++) {
			for (int x = 0; x < Size; x++) {
				int y = Height - 1;
				while (y >= 0 && GetBlock(x, y, z).type == 0) {
					y--;
				}
				heightMap[z * Size + x] = y + 1;
			}
		}
	}

	public float GetLightBrightness(int _x, int _y, int _z) {
		if (_y >= heightMap[_z * Size + _x]) {
			return 1f;
		}
		BlockValue blockValue = GetBlock(_x, _y, _z);
		return BaseBlock.list[blockValue.type].GetLightValue(blockValue) / 15f;
	}

	/// <summary>
	/// Builds the mesh: each block face that borders air, or the chunk's side, goes into the
	/// layer of the block's material.
	/// </summary>
	public void Regenerate() {
		VoxelMeshLayer[] layers = new VoxelMeshLayer[MeshDescription.meshes.Length];
		for (int i = 0; i < layers.Length; i++) {
			layers[i] = ChunkMemoryPools.poolVML.Alloc();
		}
		int top = 0;
		foreach (int height in heightMap) {
			top = System.Math.Max(top, height);
		}
		for (int y = 0; y < top; y++) {
			for (int z = 0; z < Size; z++) {
				for (int x = 0; x < Size; x++) {
					int type = GetBlock(x, y, z).type;
					if (type != 0) {
						layers[BaseBlock.list[type].material.isWater ? 1 : 0].quads += isOpen(x + 1, y, z) + isOpen(x - 1, y, z) + isOpen(x, y + 1, z) + isOpen(x, y - 1, z) + isOpen(x, y, z + 1) + isOpen(x, y, z - 1);
					}
				}
			}
		}
		VoxelMeshLayer[] old = meshLayers;
		meshLayers = layers;
		if (old != null) {
			foreach (VoxelMeshLayer layer in old) {
				ChunkMemoryPools.poolVML.Free(layer);
			}
		}
	}

	private int isOpen(int _x, int _y, int _z) {
		if (_y < 0) {
			return 0;
		}
		return _x < 0 || _x >= Size || _z < 0 || _z >= Size || _y >= Height || GetBlock(_x, _y, _z).type == 0 ? 1 : 0;
	}
}
