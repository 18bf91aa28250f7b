/*
 * Sends the world's spawn point list, and when a world exists, replaces the world's SpawnPoints
 * with the received list. Serialization is left to SpawnPointList.
 */
using System.IO;

public class WorldSpawnPointsPacket : NetPackage
{
    protected SpawnPointList spawnPoints;

    public WorldSpawnPointsPacket()
    {
    }

    public WorldSpawnPointsPacket(SpawnPointList _spawnPoints)
    {
        this.spawnPoints = _spawnPoints;
    }

    public override PackageType GetPackageType() => PackageType.WorldSpawnPoints;

    public override void Read(BinaryReader _reader)
    {
        this.spawnPoints = new SpawnPointList();
        this.spawnPoints.Read(_reader);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        this.spawnPoints.Write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        _world.SpawnPoints = this.spawnPoints;
    }

    /// <summary>
    /// Estimates 20 bytes per spawn point; for example, 5 points give 100, and no list gives 0.
    /// </summary>
    public override int GetSize() => this.spawnPoints != null ? this.spawnPoints.Count * 20 : 0;
}
