// Stand-in for the renderer's memory pools.
public static class ChunkMemoryPools {
	public static readonly VoxelMeshLayerPool poolVML = new VoxelMeshLayerPool();
}
