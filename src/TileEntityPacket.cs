/*
 * Synchronizes one tile entity's state. The sender writes the world position, the type code and
 * the tile entity's own data, and the receiver builds a detached tile entity of that type. Process
 * then finds the live tile entity in its world and copies the state across: it writes the detached
 * copy into memory and reads it back into the live instance. A server also marks the chunk
 * modified and forwards the packet to all clients.
 */
using System.IO;
using UnityEngine;

public class TileEntityPacket : NetPackage
{
    private Vector3i worldPos;
    private TileEntity tileEntity;

    public TileEntityPacket()
    {
    }

    public TileEntityPacket(TileEntity _te)
    {
        this.tileEntity = _te;
        this.worldPos = this.tileEntity.ToWorldPos();
    }

    public override PackageType GetPackageType() => PackageType.TileEntity;

    public override void Read(BinaryReader _br)
    {
        this.worldPos = new Vector3i(_br.ReadInt32(), _br.ReadInt32(), _br.ReadInt32());
        TileEntityType teType = (TileEntityType) _br.ReadInt32();
        this.tileEntity = TileEntity.Instantiate(teType, null);
        // If the type cannot be instantiated, the rest of the payload is left unread and Process
        // ignores the packet.
        if (this.tileEntity == null)
            return;
        this.tileEntity.read(_br);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.worldPos.x);
        _writer.Write(this.worldPos.y);
        _writer.Write(this.worldPos.z);
        _writer.Write((int) this.tileEntity.GetTileEntityType());
        this.tileEntity.write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null || this.tileEntity == null)
            return;
        // A valid entityId selects the tile entity by that id; otherwise the world position is
        // used.
        TileEntity teFromWorldPos = this.tileEntity.entityId == EntityAlive.InvalidEntityId ? _world.GetTileEntity(this.worldPos) : _world.GetTileEntity(this.tileEntity.entityId);
        if (teFromWorldPos == null)
            return;
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(memoryStream);
        this.tileEntity.write(writer);
        // The rewind is required: after the write, the stream sits at its end, and reading from
        // there would find no data.
        memoryStream.Position = 0L;
        teFromWorldPos.read(new BinaryReader(memoryStream));
        memoryStream.Close();
        teFromWorldPos.NotifyListeners();
        // Clients stop here; only the server marks the chunk modified and rebroadcasts.
        if (!Network.isServer)
            return;
        teFromWorldPos.SetChunkModified();
        SingletonMonoBehaviour<ConnectionManager>.Instance.SendToAllConnectedClients(1, this);
    }

    public override int GetSize() => 40;
}
