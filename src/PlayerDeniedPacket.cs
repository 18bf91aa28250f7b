/*
 * Tells a connecting client why it was refused by passing the reason text to the connection
 * callback's PlayerDenied. Reason must be non-null when written, because
 * BinaryWriter.Write(string) throws on null.
 */
using System.IO;

public class PlayerDeniedPacket : NetPackage
{
    public string Reason;

    public PlayerDeniedPacket()
    {
    }

    public PlayerDeniedPacket(string _reason)
    {
        this.Reason = _reason;
    }

    public override PackageType GetPackageType() => PackageType.PlayerDenied;

    public override void Read(BinaryReader _reader) => this.Reason = _reader.ReadString();

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.Reason);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        _netConnectionCallback.PlayerDenied(this.Reason);
    }

    public override int GetSize() => 20;
}
