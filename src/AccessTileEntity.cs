/// <summary>
/// A tile entity that only its owner may use, once it has one.
/// </summary>
public abstract class AccessTileEntity : OwnableTileEntity {
	protected AccessTileEntity(Chunk _chunk) : base(_chunk) {
	}

	public bool IsUserAllowed(string _playerId) {
		return owner.Length == 0 || owner == _playerId;
	}
}
