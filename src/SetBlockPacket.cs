/*
 * Carries a batch of block changes and the id of the player who made them. When the server
 * receives it, it first forwards this same packet to clients. Then every receiver applies the
 * changes through ChangeBlocks.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SetBlockPacket : NetPackage
{
    private List<BlockChangeInfo> blockChanges;
    private string playerId;

    public SetBlockPacket()
    {
    }

    public SetBlockPacket(PersistentPlayerData _persistentPlayerData, List<BlockChangeInfo> _blockChanges)
    {
        // A missing player record becomes a null id, which Write sends as an empty string.
        this.playerId = _persistentPlayerData != null ? _persistentPlayerData.PlayerId : null;
        this.blockChanges = _blockChanges;
    }

    public override PackageType GetPackageType() => PackageType.SetBlock;

    public override void Read(BinaryReader _reader)
    {
        this.playerId = _reader.ReadString();
        // An empty string decodes back to null, so an empty id and no id arrive the same way.
        if (this.playerId.Length == 0)
            this.playerId = null;
        // The change count is a signed 16-bit value, so at most 32767 changes fit in one packet.
        int count = _reader.ReadInt16();
        this.blockChanges = new List<BlockChangeInfo>();
        for (int index = 0; index < count; ++index)
        {
            BlockChangeInfo blockChangeInfo = new BlockChangeInfo();
            blockChangeInfo.Read(_reader);
            this.blockChanges.Add(blockChangeInfo);
        }
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.playerId != null ? this.playerId : string.Empty);
        int count = this.blockChanges.Count;
        _writer.Write((short) count);
        for (int index = 0; index < count; ++index)
            this.blockChanges[index].Write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (Network.isServer)
            _netConnectionCallback.SetBlocksOnClients(-1, this);
        _netConnectionCallback.ChangeBlocks(this.playerId, this.blockChanges);
    }

    /// <summary>
    /// Estimates 16 bytes per change; for example, 3 changes give 48.
    /// </summary>
    public override int GetSize() => this.blockChanges.Count * 16;
}
