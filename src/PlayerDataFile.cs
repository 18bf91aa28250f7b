using System.IO;
using UnityEngine;

/// <summary>
/// What the server keeps of a player between sessions.
/// </summary>
public class PlayerDataFile {
	public Vector3 position;

	public void FromPlayer(EntityPlayer _player) {
		position = _player.GetPosition();
	}

	public void Read(BinaryReader _br, uint _version) {
		position = VectorIO.ReadVector3(_br);
	}

	public void Write(BinaryWriter _bw) {
		VectorIO.Write(_bw, position);
	}
}
