// Stand-in for the renderer's mesh of one layer of a chunk: the number of block faces it shows.
using System.Threading;

public class VoxelMeshLayer {
	public static int InstanceCount;

	public int quads;

	public VoxelMeshLayer() {
		Interlocked.Increment(ref InstanceCount);
	}
}
