using System.Collections.Generic;
using System.IO;

/// <summary>
/// The places where players come into the world.
/// </summary>
public class SpawnPointList : List<Vector3i> {
	public void Read(BinaryReader _br) {
		Clear();
		for (int i = _br.ReadInt32(); i > 0; i--) {
			Add(new Vector3i(_br.ReadInt32(), _br.ReadInt32(), _br.ReadInt32()));
		}
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(Count);
		foreach (Vector3i pos in this) {
			_bw.Write(pos.x);
			_bw.Write(pos.y);
			_bw.Write(pos.z);
		}
	}
}
