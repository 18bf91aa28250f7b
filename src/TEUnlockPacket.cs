/*
 * Passes a block position X, Y, Z and a loot entity id to the game manager's TEUnlockServer. All
 * four values travel as 32-bit integers.
 */
using System.IO;

public class TEUnlockPacket : NetPackage
{
    public int X;
    public int Y;
    public int Z;
    public int LootEntityId;

    public TEUnlockPacket()
    {
    }

    public TEUnlockPacket(int _x, int _y, int _z, int _lootEntityId)
    {
        this.X = _x;
        this.Y = _y;
        this.Z = _z;
        this.LootEntityId = _lootEntityId;
    }

    public override PackageType GetPackageType() => PackageType.TEUnlockServer;

    public override void Read(BinaryReader _reader)
    {
        this.X = _reader.ReadInt32();
        this.Y = _reader.ReadInt32();
        this.Z = _reader.ReadInt32();
        this.LootEntityId = _reader.ReadInt32();
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        // The field order here must match Read: X, Y, Z, then LootEntityId.
        _writer.Write(this.X);
        _writer.Write(this.Y);
        _writer.Write(this.Z);
        _writer.Write(this.LootEntityId);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback) => _world.GetGameManager().TEUnlockServer(this.X, this.Y, this.Z, this.LootEntityId);

    public override int GetSize() => 10;
}
