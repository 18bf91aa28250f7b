/*
 * Assigns a player its entity id and team, along with its player data file, and the receiver hands
 * all three to the connection callback's PlayerId. The layout is a 32-bit id, a 16-bit team number
 * and then the serialized data file.
 */
using System.IO;

public class PlayerIdPacket : NetPackage
{
    private int id;
    private int teamNumber;
    private PlayerDataFile playerDataFile;

    public PlayerIdPacket()
    {
    }

    public PlayerIdPacket(int _id, int _teamNumber, PlayerDataFile _playerDataFile)
    {
        this.id = _id;
        this.teamNumber = _teamNumber;
        this.playerDataFile = _playerDataFile;
    }

    public override PackageType GetPackageType() => PackageType.PlayerId;

    public override void Read(BinaryReader _reader)
    {
        this.id = _reader.ReadInt32();
        // The team number is narrowed to a signed 16-bit value on the wire, which limits it to
        // -32768 to 32767.
        this.teamNumber = _reader.ReadInt16();
        this.playerDataFile = new PlayerDataFile();
        this.playerDataFile.Read(_reader, uint.MaxValue);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.id);
        _writer.Write((short) this.teamNumber);
        this.playerDataFile.Write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        _netConnectionCallback.PlayerId(this.id, this.teamNumber, this.playerDataFile);
    }

    public override int GetSize() => 40;
}
