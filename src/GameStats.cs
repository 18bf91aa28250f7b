using System.IO;

/// <summary>
/// The game's settings that the server shares with its clients. What a client reads waits until
/// the game state manager applies it.
/// </summary>
public class GameStats {
	public static GameStats Instance = new GameStats();

	private int[] values = { 1 };

	private int[] received;

	public static int GetInt(EnumGameStats _stat) {
		return Instance.values[(int)_stat];
	}

	public static void SetInt(EnumGameStats _stat, int _value) {
		Instance.values[(int)_stat] = _value;
	}

	public void Apply() {
		if (received != null) {
			values = received;
			received = null;
		}
	}

	public void Read(BinaryReader _br) {
		received = new int[_br.ReadByte()];
		for (int i = 0; i < received.Length; i++) {
			received[i] = _br.ReadInt32();
		}
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write((byte)values.Length);
		foreach (int value in values) {
			_bw.Write(value);
		}
	}
}
