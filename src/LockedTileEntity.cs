/// <summary>
/// The tile entity of a lockable container or door.
/// </summary>
public class LockedTileEntity : AccessTileEntity {
	public LockedTileEntity(Chunk _chunk) : base(_chunk) {
	}

	public override TileEntityType GetTileEntityType() {
		return TileEntityType.Locked;
	}
}
