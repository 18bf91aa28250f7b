using System.Collections.Generic;
using System.IO;

/// <summary>
/// A player known to the world, by player id, with the players it allows (its ACL) and the
/// invitations it has to give that allowance.
/// </summary>
public class PersistentPlayerData {
	public string PlayerId;

	public readonly HashSet<string> ACL = new HashSet<string>();

	public readonly HashSet<string> Invites = new HashSet<string>();

	public static PersistentPlayerData Read(BinaryReader _br) {
		PersistentPlayerData data = new PersistentPlayerData { PlayerId = _br.ReadString() };
		for (int i = _br.ReadInt32(); i > 0; i--) {
			data.ACL.Add(_br.ReadString());
		}
		return data;
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(PlayerId);
		_bw.Write(ACL.Count);
		foreach (string playerId in ACL) {
			_bw.Write(playerId);
		}
	}
}
