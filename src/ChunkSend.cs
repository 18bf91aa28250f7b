/*
 * Carries a chunk over the network and rebuilds it at the other end. Write puts the chunk's X and
 * Z, then a count and one record per non-air block, then a count and one record per tile entity.
 * Read takes the chunk fields back in that order into a new Chunk. Process then adds that chunk to
 * cluster 0.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A chunk on the wire: its position, its blocks other than air, and its tile entities. The
/// client adds the chunk to its cluster 0.
/// </summary>
public class ChunkSend : NetPackage
{
    private Chunk chunk;

    public ChunkSend()
    {
    }

    public ChunkSend(Chunk _chunk)
    {
        chunk = _chunk;
    }

    public override PackageType GetPackageType()
    {
        return PackageType.ChunkData;
    }

    public override void Read(BinaryReader _reader)
    {
        chunk = new Chunk(_reader.ReadInt32(), _reader.ReadInt32());
        // Counts down from the block count that Write put first, so a count of zero adds no block.
        for (int i = _reader.ReadInt32(); i > 0; i--)
        {
            // One byte per coordinate is enough: x and z are below 16 and y is below 256.
            int x = _reader.ReadByte();
            int y = _reader.ReadByte();
            int z = _reader.ReadByte();
            // SetBlock looks the type up in BaseBlock.list and also rebuilds the chunk's
            // ticked-block and model records.
            chunk.SetBlock(x, y, z, new BlockValue { type = _reader.ReadInt32(), meta = _reader.ReadByte(), meta2 = _reader.ReadByte() });
        }
        for (int i = _reader.ReadInt32(); i > 0; i--)
        {
            // The type is an Int32 ahead of the entity's own data, so the right kind exists before
            // read runs.
            TileEntity tileEntity = TileEntity.Instantiate((TileEntityType)_reader.ReadInt32(), chunk);
            tileEntity.read(_reader);
            chunk.AddTileEntity(tileEntity);
        }
        // The chunk is as the server has it, not changed at this end.
        chunk.isModified = false;
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(chunk.X);
        _writer.Write(chunk.Z);
        // Air is skipped: flat ground four blocks deep sends 4 × 16 × 16 = 1024 records instead of
        // 65536.
        List<Vector3i> solid = new List<Vector3i>();
        for (int y = 0; y < Chunk.Height; y++)
        {
            for (int z = 0; z < Chunk.Size; z++)
            {
                for (int x = 0; x < Chunk.Size; x++)
                {
                    if (chunk.GetBlock(x, y, z).type != 0)
                    {
                        solid.Add(new Vector3i(x, y, z));
                    }
                }
            }
        }
        // The count goes before the records because Read loops on it.
        _writer.Write(solid.Count);
        foreach (Vector3i pos in solid)
        {
            BlockValue blockValue = chunk.GetBlock(pos.x, pos.y, pos.z);
            _writer.Write((byte)pos.x);
            _writer.Write((byte)pos.y);
            _writer.Write((byte)pos.z);
            _writer.Write(blockValue.type);
            _writer.Write(blockValue.meta);
            _writer.Write(blockValue.meta2);
        }
        List<TileEntity> tileEntities = new List<TileEntity>(chunk.tileEntities.Values);
        _writer.Write(tileEntities.Count);
        foreach (TileEntity tileEntity in tileEntities)
        {
            _writer.Write((int)tileEntity.GetTileEntityType());
            tileEntity.write(_writer);
        }
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        // With no world there is no cluster to take the chunk, so it is dropped.
        if (_world == null)
        {
            return;
        }
        _world.ChunkClusters[0].AddChunkSync(chunk);
    }

    public override int GetSize()
    {
        // A fixed 4096 (16 × 16 × 16), whatever the number of blocks written.
        return 16 * Chunk.Size * Chunk.Size;
    }
}
