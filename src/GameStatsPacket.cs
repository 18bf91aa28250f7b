/*
 * Ships a serialized copy of the game stats. The constructor captures the stats into a byte array
 * when the packet is created. The receiver decodes those bytes into the GameStats.Instance
 * singleton and then triggers the game state manager's OnUpdateTick.
 */
using System.IO;
using UnityEngine;

public class GameStatsPacket : NetPackage
{
    private byte[] data;

    public GameStatsPacket()
    {
    }

    public GameStatsPacket(GameStats _gs)
    {
        MemoryStream memoryStream = new MemoryStream();
        _gs.Write(new BinaryWriter(memoryStream));
        this.data = memoryStream.ToArray();
    }

    public override PackageType GetPackageType() => PackageType.GameStats;

    public override void Read(BinaryReader _reader)
    {
        // The length prefix is a signed 16-bit value, so the captured stats must be at most 32767
        // bytes.
        int count = _reader.ReadInt16();
        this.data = _reader.ReadBytes(count);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write((short) this.data.Length);
        _writer.Write(this.data, 0, this.data.Length);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        GameStats.Instance.Read(new BinaryReader((Stream) new MemoryStream(this.data)));
        _netConnectionCallback.GetGameStateManager().OnUpdateTick();
    }

    public override int GetSize() => 60;
}
