/*
 * Transfers a named configuration file as raw bytes and hands the name and bytes to the connection
 * callback's ConfigFileReceived. The callback runs whether or not a world exists.
 */
using System.IO;

public class ConfigFilePacket : NetPackage
{
    private string name;
    private byte[] data;

    public ConfigFilePacket()
    {
    }

    public ConfigFilePacket(string _name, byte[] _data)
    {
        this.name = _name;
        this.data = _data;
    }

    public override PackageType GetPackageType() => PackageType.ConfigFile;

    public override void Read(BinaryReader _reader)
    {
        this.name = _reader.ReadString();
        // The byte array is preceded by its 32-bit length, which tells ReadBytes how many bytes
        // belong to this file.
        int count = _reader.ReadInt32();
        this.data = _reader.ReadBytes(count);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.name);
        _writer.Write(this.data.Length);
        _writer.Write(this.data);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback) => _netConnectionCallback.ConfigFileReceived(this.name, this.data);

    /// <summary>
    /// The estimate counts two bytes per name character plus the payload. For example, the name
    /// "abc" with 100 bytes of data gives 106.
    /// </summary>
    public override int GetSize() => this.name.Length * 2 + this.data.Length;
}
