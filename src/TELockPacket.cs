/*
 * Carries a lock request with a block position, the id of a loot entity and the id of the entity
 * that opened it. Write and Read use the same five-int order, and Process passes all five values
 * to the game manager's TELockServer.
 */
using System.IO;

/// <summary>
/// A client asks the server to lock a tile entity for the player that opened it.
/// </summary>
public class TELockPacket : NetPackage
{
    public int X;
    public int Y;
    public int Z;
    public int LootEntityId;
    public int EntityIdThatOpenedIt;

    public TELockPacket()
    {
    }

    public TELockPacket(int _x, int _y, int _z, int _lootEntityId, int _entityIdThatOpenedIt)
    {
        this.X = _x;
        this.Y = _y;
        this.Z = _z;
        this.LootEntityId = _lootEntityId;
        this.EntityIdThatOpenedIt = _entityIdThatOpenedIt;
    }

    public override PackageType GetPackageType() => PackageType.TELockServer;

    /// <summary>
    /// The fields come back in the order Write sends them: X, Y, Z, then the two ids.
    /// </summary>
    public override void Read(BinaryReader _reader)
    {
        this.X = _reader.ReadInt32();
        this.Y = _reader.ReadInt32();
        this.Z = _reader.ReadInt32();
        this.LootEntityId = _reader.ReadInt32();
        this.EntityIdThatOpenedIt = _reader.ReadInt32();
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.X);
        _writer.Write(this.Y);
        _writer.Write(this.Z);
        _writer.Write(this.LootEntityId);
        _writer.Write(this.EntityIdThatOpenedIt);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback) => _world.GetGameManager().TELockServer(this.X, this.Y, this.Z, this.LootEntityId, this.EntityIdThatOpenedIt);

    /// <summary>
    /// Five 4-byte ints give 5 × 4 = 20 bytes.
    /// </summary>
    public override int GetSize() => 20;
}
