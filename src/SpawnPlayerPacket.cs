/*
 * Asks the receiver to spawn a player for a client, passing the name, class, skin texture and
 * chunk view size to RequestToSpawnPlayer. The layout is a 32-bit client id, three length-prefixed
 * strings and a 16-bit view size, in the same order on write and read.
 */
using System.IO;

public class SpawnPlayerPacket : NetPackage
{
    private int clientId;
    private string playerName;
    private string className;
    private string skinTexture;
    private int chunkViewDim;

    public SpawnPlayerPacket()
    {
    }

    public SpawnPlayerPacket(int _clientId, string _name, string _className, string _skinTexture, int _chunkViewDim)
    {
        this.clientId = _clientId;
        this.playerName = _name;
        this.className = _className;
        this.skinTexture = _skinTexture;
        this.chunkViewDim = _chunkViewDim;
    }

    public override PackageType GetPackageType() => PackageType.RequestToSpawnPlayer;

    public override void Read(BinaryReader _reader)
    {
        this.clientId = _reader.ReadInt32();
        this.playerName = _reader.ReadString();
        this.className = _reader.ReadString();
        this.skinTexture = _reader.ReadString();
        this.chunkViewDim = _reader.ReadInt16();
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.clientId);
        // All three strings must be non-null, because BinaryWriter.Write(string) throws on null.
        _writer.Write(this.playerName);
        _writer.Write(this.className);
        _writer.Write(this.skinTexture);
        // The view size is narrowed to a signed 16-bit value on the wire, so it must lie in -32768
        // to 32767.
        _writer.Write((short) this.chunkViewDim);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        _netConnectionCallback.RequestToSpawnPlayer(this.clientId, this.playerName, this.className, this.skinTexture, this.chunkViewDim);
    }

    public override int GetSize() => 50;
}
