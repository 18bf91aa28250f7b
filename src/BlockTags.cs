/// <summary>
/// Tags a block can combine bitwise, tested by BaseBlock.HasTag.
/// </summary>
[System.Flags]
public enum BlockTags {
	None = 0,
	GrowablePlant = 1,
	Door = 2,
	Window = 4
}
