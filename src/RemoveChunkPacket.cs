/*
 * Tells the receiver to drop the chunk identified by a 64-bit key. When a world exists, the key is
 * forwarded to the connection callback's RemoveChunk.
 */
using System.IO;

public class RemoveChunkPacket : NetPackage
{
    private long chunkKey;

    public RemoveChunkPacket()
    {
    }

    public RemoveChunkPacket(long _chunkKey)
    {
        this.chunkKey = _chunkKey;
    }

    public override PackageType GetPackageType() => PackageType.ChunkRemove;

    public override void Read(BinaryReader _reader) => this.chunkKey = _reader.ReadInt64();

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.chunkKey);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        _netConnectionCallback.RemoveChunk(this.chunkKey);
    }

    /// <summary>
    /// 8 bytes is exactly the size of the long key.
    /// </summary>
    public override int GetSize() => 8;
}
