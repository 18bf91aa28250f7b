/// <summary>
/// Told when a chunk unloads, and asked to reload every chunk.
/// </summary>
public interface IChunkProvider {
	void OnUnloadChunk(Chunk _chunk);

	void ReloadAllChunks();
}
