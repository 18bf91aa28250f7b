using System.Collections.Generic;

/// <summary>
/// Provides the chunks that the streamer asks for: a chunk that was changed and unloaded comes
/// back as it was, any other is generated as flat ground.
/// </summary>
public class ChunkProviderGenerate : IChunkProvider {
	public const int GroundHeight = 4;

	private readonly World world;

	private readonly IChunkProviderIndicator indicator;

	private readonly Dictionary<long, Chunk> unloadedChunks = new Dictionary<long, Chunk>();

	public ChunkProviderGenerate(World _world, IChunkProviderIndicator _indicator) {
		world = _world;
		indicator = _indicator;
	}

	/// <summary>
	/// Adds each chunk asked for to cluster 0.
	/// </summary>
	public void Update() {
		long key;
		while ((key = indicator.GetNextChunkToProvide()) != long.MaxValue) {
			Chunk chunk;
			if (unloadedChunks.Remove(key, out chunk)) {
				chunk.UnloadingInProgress = false;
			} else {
				chunk = generate(key);
			}
			world.ChunkClusters[0].AddChunkSync(chunk);
		}
	}

	private static Chunk generate(long _key) {
		Chunk chunk = new Chunk(WorldChunkCache.extractX(_key), WorldChunkCache.extractZ(_key));
		BlockValue ground = ItemBase.GetItem("ground").ToBlockValue();
		for (int y = 0; y < GroundHeight; y++) {
			for (int z = 0; z < Chunk.Size; z++) {
				for (int x = 0; x < Chunk.Size; x++) {
					chunk.SetBlock(x, y, z, ground);
				}
			}
		}
		chunk.isModified = false;
		return chunk;
	}

	public void OnUnloadChunk(Chunk _chunk) {
		if (_chunk.isModified) {
			unloadedChunks[_chunk.Key] = _chunk;
		}
	}

	/// <summary>
	/// Forgets the changed chunks, so that every chunk comes back as generated.
	/// </summary>
	public void ReloadAllChunks() {
		unloadedChunks.Clear();
	}
}
