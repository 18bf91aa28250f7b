/// <summary>
/// A block as the world stores it: the block's type id and two bytes of meta data.
/// </summary>
public struct BlockValue {
	/// <summary>Air.</summary>
	public static readonly BlockValue fd0028 = new BlockValue();

	public int prop0041 { get; set; }

	public byte prop0042 { get; set; }

	public byte prop0047 { get; set; }
}
