/// <summary>
/// Tells a chunk provider which chunk to provide next.
/// </summary>
public interface IChunkProviderIndicator {
	/// <summary>Returns long.MaxValue when there is nothing to provide.</summary>
	long GetNextChunkToProvide();
}
