/*
 * Describes a chunk cluster: its id, block size, chunk bounds and whether it can grow. These are
 * captured from a ChunkCluster on the sender and handed to the connection callback's
 * ChunkClusterInfo on the receiver. The wire layout is two unsigned 16-bit values, four 32-bit
 * coordinates and one boolean, written and read in the same order.
 */
using System.IO;

public class ChunkClusterInfoPacket : NetPackage
{
    private Vector2i chunkMinPos = new Vector2i();
    private Vector2i chunkMaxPos = new Vector2i();
    private int blockSize;
    private int id;
    private bool isResizable;

    public ChunkClusterInfoPacket()
    {
    }

    public ChunkClusterInfoPacket(int _id, ChunkCluster _chunkCluster)
    {
        this.id = _id;
        this.blockSize = _chunkCluster.BlockSize;
        this.chunkMinPos = _chunkCluster.ChunkMinPos;
        this.chunkMaxPos = _chunkCluster.ChunkMaxPos;
        // The wire flag is the inverse of IsFixedSize, so a fixed-size cluster sends false.
        this.isResizable = !_chunkCluster.IsFixedSize;
    }

    public override PackageType GetPackageType() => PackageType.ChunkClusterInfo;

    public override void Read(BinaryReader _reader)
    {
        // The id and block size are sent as unsigned 16-bit values, so each must lie in 0 to 65535
        // to arrive unchanged.
        this.id = _reader.ReadUInt16();
        this.blockSize = _reader.ReadUInt16();
        this.chunkMinPos = new Vector2i(_reader.ReadInt32(), _reader.ReadInt32());
        this.chunkMaxPos = new Vector2i(_reader.ReadInt32(), _reader.ReadInt32());
        this.isResizable = _reader.ReadBoolean();
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write((ushort) this.id);
        _writer.Write((ushort) this.blockSize);
        _writer.Write(this.chunkMinPos.x);
        _writer.Write(this.chunkMinPos.y);
        _writer.Write(this.chunkMaxPos.x);
        _writer.Write(this.chunkMaxPos.y);
        _writer.Write(this.isResizable);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        _netConnectionCallback.ChunkClusterInfo(this.id, this.blockSize, this.isResizable, this.chunkMinPos, this.chunkMaxPos);
    }

    public override int GetSize() => 40;
}
