/// <summary>
/// Each value picks the class that TileEntity.Instantiate creates for it.
/// </summary>
public enum TileEntityType {
	Campfire,
	Locked
}
