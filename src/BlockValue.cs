/// <summary>
/// A block as the world stores it: the block's type id and two bytes of meta data.
/// </summary>
public struct BlockValue {
	/// <summary>Air.</summary>
	public static readonly BlockValue Air = new BlockValue();

	public int type { get; set; }

	public byte meta { get; set; }

	public byte meta2 { get; set; }
}
