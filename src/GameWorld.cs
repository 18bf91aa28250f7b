/// <summary>
/// The world as blocks see it.
/// </summary>
public abstract class GameWorld {
	/// <summary>
	/// One overload reads a block by separate coordinates, the other by a Vector3i position.
	/// </summary>
	public abstract BlockValue GetBlock(int _x, int _y, int _z);

	public abstract BlockValue GetBlock(Vector3i _blockPos);

	public abstract void SetBlockRPC(Vector3i _blockPos, BlockValue _blockValue);

	public abstract TileEntity GetTileEntity(Vector3i _blockPos);

	/// <summary>
	/// Takes chunk coordinates; the IChunk returned gives a block's model data.
	/// </summary>
	public abstract IChunk GetChunkSync(int _chunkX, int _chunkY, int _chunkZ);

	public abstract float GetLightBrightness(Vector3i _blockPos);

	public abstract System.Random GetRand();

	public abstract bool IsEditor();

	public abstract GameManager GetGameManager();

	/// <summary>
	/// Looks up a living entity by the entityId field of EntityAlive.
	/// </summary>
	public abstract EntityAlive GetEntity(int _entityId);
}
