using System.IO;

/// <summary>
/// The block names by type id, as the server has them.
/// </summary>
public class BlockInfoData {
	public static BlockInfoData Instance = new BlockInfoData();

	public string[] blockNames = new string[0];

	public void Read(BinaryReader _br) {
		blockNames = new string[_br.ReadInt32()];
		for (int i = 0; i < blockNames.Length; i++) {
			blockNames[i] = _br.ReadString();
		}
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(blockNames.Length);
		foreach (string name in blockNames) {
			_bw.Write(name ?? string.Empty);
		}
	}
}
