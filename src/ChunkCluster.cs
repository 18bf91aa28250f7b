using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of chunks by key, kept under one sync root so that the streamer's threads can share it,
/// and the chunk objects that show them.
/// </summary>
public class ChunkCluster {
	public readonly MarkedDictionary<long, ChunkGameObject> DisplayedChunkGameObjects = new MarkedDictionary<long, ChunkGameObject>();

	public readonly Transform ParentTransform;

	public readonly int BlockSize;

	public readonly bool IsFixedSize;

	public readonly Vector2i ChunkMinPos;

	public readonly Vector2i ChunkMaxPos;

	private readonly int clusterIdx;

	private readonly World world;

	private readonly Dictionary<long, Chunk> chunks = new Dictionary<long, Chunk>();

	public ChunkCluster(World _world, int _clusterIdx, int _blockSize, bool _isFixedSize, Vector2i _chunkMinPos, Vector2i _chunkMaxPos) {
		world = _world;
		clusterIdx = _clusterIdx;
		BlockSize = _blockSize;
		IsFixedSize = _isFixedSize;
		ChunkMinPos = _chunkMinPos;
		ChunkMaxPos = _chunkMaxPos;
		ParentTransform = new GameObject("ChunkCluster " + _clusterIdx).transform;
	}

	public object GetSyncRoot() {
		return chunks;
	}

	public long ToLocalKey(long _key) {
		return WorldChunkCache.MakeChunkKey(_key, clusterIdx);
	}

	public Chunk GetChunkSync(long _key) {
		lock (chunks) {
			Chunk chunk;
			chunks.TryGetValue(_key, out chunk);
			return chunk;
		}
	}

	public bool ContainsChunkSync(long _key) {
		lock (chunks) {
			return chunks.ContainsKey(_key);
		}
	}

	public void AddChunkSync(Chunk _chunk) {
		lock (chunks) {
			chunks[_chunk.Key] = _chunk;
		}
	}

	public void RemoveChunkSync(long _key) {
		lock (chunks) {
			chunks.Remove(_key);
		}
	}

	public List<Chunk> GetChunkArrayCopySync() {
		lock (chunks) {
			return new List<Chunk>(chunks.Values);
		}
	}

	public int Count() {
		lock (chunks) {
			return chunks.Count;
		}
	}

	public void Clear() {
		lock (chunks) {
			chunks.Clear();
		}
	}

	/// <summary>
	/// Lights the first chunk of the given keys that needs it; returns whether there was one.
	/// </summary>
	public bool LightNextChunk(List<long> _chunkKeys, Logger _log) {
		foreach (long key in _chunkKeys) {
			Chunk chunk = GetChunkSync(ToLocalKey(key));
			if (chunk == null) {
				continue;
			}
			lock (chunk) {
				if (!chunk.NeedsLightCalculation || chunk.IsLocked) {
					continue;
				}
				chunk.InProgressLighting = true;
				chunk.NeedsLightCalculation = false;
			}
			chunk.Light();
			chunk.InProgressLighting = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the mesh of the first lit chunk of the given keys that needs one, and returns it.
	/// </summary>
	public Chunk RegenerateNextChunk(List<long> _chunkKeys, bool _bOnlyCollisionMesh, Logger _log) {
		foreach (long key in _chunkKeys) {
			Chunk chunk = GetChunkSync(ToLocalKey(key));
			if (chunk == null) {
				continue;
			}
			lock (chunk) {
				if (chunk.NeedsLightCalculation || !chunk.NeedsRegeneration || chunk.IsLocked) {
					continue;
				}
				chunk.InProgressRegenerating = true;
				chunk.NeedsRegeneration = false;
			}
			chunk.Regenerate();
			chunk.NeedsOnlyCollisionMesh = _bOnlyCollisionMesh;
			chunk.NeedsCopying = true;
			chunk.InProgressRegenerating = false;
			return chunk;
		}
		return null;
	}

	/// <summary>
	/// Fills in the eight chunks around the given one; returns whether all of them are there.
	/// </summary>
	public bool GetNeighborChunks(Chunk _chunk, Chunk[] _neighbors) {
		int i = 0;
		bool all = true;
		for (int x = -1; x <= 1; x++) {
			for (int z = -1; z <= 1; z++) {
				if (x != 0 || z != 0) {
					_neighbors[i] = GetChunkSync(WorldChunkCache.MakeChunkKey(_chunk.X + x, _chunk.Z + z));
					all &= _neighbors[i++] != null;
				}
			}
		}
		return all;
	}

	public bool HasAnyChunkEntities(Chunk[] _chunks) {
		lock (world.Entities) {
			foreach (EntityAlive entity in world.Entities.Values) {
				Vector3i pos = World.worldToBlockPos(entity.GetPosition());
				if (System.Array.Exists(_chunks, c => c.X == World.toChunkXZ(pos.x) && c.Z == World.toChunkXZ(pos.z))) {
					return true;
				}
			}
		}
		return false;
	}
}
