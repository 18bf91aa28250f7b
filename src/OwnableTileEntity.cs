using System.IO;

/// <summary>
/// A tile entity with an owner, by player id.
/// </summary>
public abstract class OwnableTileEntity : TileEntity {
	protected string owner = string.Empty;

	protected OwnableTileEntity(Chunk _chunk) : base(_chunk) {
	}

	public void SetOwner(string _playerId) {
		owner = _playerId;
		setModified();
	}

	public override void read(BinaryReader _br) {
		base.read(_br);
		owner = _br.ReadString();
	}

	public override void write(BinaryWriter _bw) {
		base.write(_bw);
		_bw.Write(owner);
	}
}
