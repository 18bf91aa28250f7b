// Stand-in for the renderer's chunk object: it shows one chunk by copying the chunk's mesh
// layers, a layer a step, and holds the chunk's block models under m_EntityBlock.
using UnityEngine;

public class ChunkGameObject : MonoBehaviour {
	public GameObject m_EntityBlock;

	public Chunk chunk;

	public ChunkCluster chunkCluster;

	public bool isStatic;

	/// <summary>The block faces shown, per mesh layer.</summary>
	public readonly int[] quads = new int[MeshDescription.meshes.Length];

	private int nextLayer;

	private void Awake() {
		m_EntityBlock = new GameObject("EntityBlock");
		m_EntityBlock.transform.parent = transform;
	}

	public void SetChunk(Chunk _chunk, ChunkCluster _chunkCluster) {
		chunk = _chunk;
		chunkCluster = _chunkCluster;
	}

	public void SetStatic(bool _bStatic) {
		isStatic = _bStatic;
	}

	/// <summary>Returns the first layer to copy, or -1 when the chunk has no mesh.</summary>
	public int CreateFromChunkStart(Logger _log) {
		nextLayer = 0;
		chunk.NeedsCopying = false;
		return chunk.meshLayers == null ? -1 : 0;
	}

	/// <summary>Copies the next layer; returns true while layers are left.</summary>
	public bool CreateFromChunkNext(out int _layerIdx, out int _layerIdxTo, out int _quadIdxTo, out int _uvIdxTo) {
		_layerIdx = _layerIdxTo = nextLayer;
		_quadIdxTo = quads[nextLayer] = chunk.meshLayers[nextLayer].quads;
		_uvIdxTo = _quadIdxTo * 4;
		return ++nextLayer < quads.Length;
	}

	public void CreateFromChunkAll(out int _quadIdxTo, out int _uvIdxTo) {
		_quadIdxTo = 0;
		for (int i = 0; i < quads.Length; i++) {
			_quadIdxTo += quads[i] = chunk.meshLayers[i].quads;
		}
		_uvIdxTo = _quadIdxTo * 4;
	}

	public void CreateFromChunkEnd() {
		// Without a graphics device there is nothing to upload.
	}

	public void Cleanup() {
		chunk = null;
		System.Array.Clear(quads);
	}
}
