/*
 * Holds one block change, a position and a block value, in a fixed binary layout.
 */
using System.IO;

/// <summary>
/// A block set at a position.
/// </summary>
public class BlockChangeInfo {
	public Vector3i pos;

	public BlockValue blockValue;

	public BlockChangeInfo() {
	}

	public BlockChangeInfo(Vector3i _pos, BlockValue _blockValue) {
		pos = _pos;
		blockValue = _blockValue;
	}

	/// <summary>
	/// Takes fields in Write's order: three Int32 coordinates, an Int32 type, then the meta and
	/// meta2 bytes.
	/// </summary>
	public void Read(BinaryReader _br) {
		pos = new Vector3i(_br.ReadInt32(), _br.ReadInt32(), _br.ReadInt32());
		blockValue = new BlockValue { type = _br.ReadInt32(), meta = _br.ReadByte(), meta2 = _br.ReadByte() };
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(pos.x);
		_bw.Write(pos.y);
		_bw.Write(pos.z);
		_bw.Write(blockValue.type);
		_bw.Write(blockValue.meta);
		_bw.Write(blockValue.meta2);
	}
}
