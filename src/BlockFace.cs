/// <summary>
/// The six faces of a block; BaseBlock.GetFaceCenter maps each to a point.
/// </summary>
public enum BlockFace {
	Top,
	Bottom,
	North,
	West,
	South,
	East
}
