/*
 * Players keyed by id, written as an Int32 count followed by each PersistentPlayerData. WriteEmpty
 * writes just a zero count, which Read turns into an empty list.
 */
using System.Collections.Generic;
using System.IO;

public class PersistentPlayerList {
	public readonly Dictionary<string, PersistentPlayerData> Players = new Dictionary<string, PersistentPlayerData>();

	public static PersistentPlayerList Read(BinaryReader _br) {
		PersistentPlayerList list = new PersistentPlayerList();
		for (int i = _br.ReadInt32(); i > 0; i--) {
			PersistentPlayerData data = PersistentPlayerData.Read(_br);
			// A repeated player id replaces the earlier entry, so the last one read wins.
			list.Players[data.PlayerId] = data;
		}
		return list;
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(Players.Count);
		foreach (PersistentPlayerData data in Players.Values) {
			data.Write(_bw);
		}
	}

	public static void WriteEmpty(BinaryWriter _bw) {
		_bw.Write(0);
	}
}
