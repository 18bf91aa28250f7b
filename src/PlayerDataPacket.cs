/*
 * Sends a client's player state, identified by client id, so the receiver can store it through
 * SavePlayerData. The fields are protected so that PlayerDisconnectPacket can reuse the same wire
 * format and data.
 */
using System.IO;
using UnityEngine;

public class PlayerDataPacket : NetPackage
{
    protected PlayerDataFile playerDataFile;
    protected int clientId;

    public PlayerDataPacket()
    {
    }

    public PlayerDataPacket(int _clientId, EntityPlayer _player)
    {
        this.clientId = _clientId;
        this.playerDataFile = new PlayerDataFile();
        // A null player still yields an empty PlayerDataFile, so Write always has an object to
        // serialize.
        if (_player != null)
            this.playerDataFile.FromPlayer(_player);
    }

    public override PackageType GetPackageType() => PackageType.PlayerData;

    public override void Read(BinaryReader _reader)
    {
        this.clientId = _reader.ReadInt32();
        // Each read creates a fresh PlayerDataFile, so separate packets never share one data
        // object.
        this.playerDataFile = new PlayerDataFile();
        this.playerDataFile.Read(_reader, uint.MaxValue);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.clientId);
        this.playerDataFile.Write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        _netConnectionCallback.SavePlayerData(this.clientId, this.playerDataFile);
    }

    public override int GetSize() => 50;
}
