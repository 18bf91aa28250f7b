/// <summary>
/// A chunk that gives out a block's model data by its position.
/// </summary>
public interface IChunk {
	EntityBlockCreationData GetBlockEntity(Vector3i _blockPos);
}
