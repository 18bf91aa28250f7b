/// <summary>
/// Chunk keys: chunk x in the low 24 bits, chunk z in the next 24 and the cluster index above.
/// </summary>
public static class WorldChunkCache {
	public static long MakeChunkKey(int _x, int _z) {
		return ((long)(_z & 0xFFFFFF) << 24) | (long)(_x & 0xFFFFFF);
	}

	public static long MakeChunkKey(long _key, int _clrIdx) {
		return (_key & 0xFFFFFFFFFFFFL) | ((long)_clrIdx << 48);
	}

	public static int extractX(long _key) {
		return (int)(_key << 40 >> 40);
	}

	public static int extractZ(long _key) {
		return (int)(_key << 16 >> 40);
	}

	public static int extractClrIdx(long _key) {
		return (int)(_key >> 48);
	}
}
