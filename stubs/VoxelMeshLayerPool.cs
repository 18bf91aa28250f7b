// Stand-in for the renderer's pool of free mesh layers.
using System.Collections.Generic;

public class VoxelMeshLayerPool {
	private readonly Stack<VoxelMeshLayer> free = new Stack<VoxelMeshLayer>();

	public VoxelMeshLayer Alloc() {
		lock (free) {
			return free.Count > 0 ? free.Pop() : new VoxelMeshLayer();
		}
	}

	public void Free(VoxelMeshLayer _layer) {
		lock (free) {
			_layer.quads = 0;
			free.Push(_layer);
		}
	}

	public int GetPoolSize() {
		lock (free) {
			return free.Count;
		}
	}
}
