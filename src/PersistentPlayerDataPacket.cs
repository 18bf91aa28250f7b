/*
 * Carries either a full persistent player record or a player-to-player ACL event, chosen by a
 * reason byte. The four ACL reasons are followed by two player id strings. Login and New are
 * followed by the whole PersistentPlayerData. Other reasons carry nothing after the byte. Process
 * tells the two forms apart by whether ppData was filled on read.
 */
using System.IO;

public class PersistentPlayerDataPacket : NetPackage
{
    private PersistentPlayerData ppData;
    private EnumPersistentPlayerDataReason reason;
    /// <summary>
    /// Set only by Read, and only for ACL reasons. On the sending side the first id comes from
    /// ppData.PlayerId instead.
    /// </summary>
    private string playerId;
    private string otherPlayerId;

    public PersistentPlayerDataPacket()
    {
    }

    public PersistentPlayerDataPacket(PersistentPlayerData ppData, string otherPlayerID, EnumPersistentPlayerDataReason reason)
    {
        this.ppData = ppData;
        this.reason = reason;
        this.otherPlayerId = otherPlayerID;
    }

    public override PackageType GetPackageType() => PackageType.PersistentPlayerData;

    public override void Read(BinaryReader _reader)
    {
        this.reason = (EnumPersistentPlayerDataReason) _reader.ReadByte();
        // Read and Write must keep identical case groups, because the reason byte is the only
        // thing that says which fields follow.
        switch (this.reason)
        {
            case EnumPersistentPlayerDataReason.ACL_AcceptedInvite:
            case EnumPersistentPlayerDataReason.ACL_DeclinedInvite:
            case EnumPersistentPlayerDataReason.ACL_Invite:
            case EnumPersistentPlayerDataReason.ACL_Removed:
                this.playerId = _reader.ReadString();
                this.otherPlayerId = _reader.ReadString();
                break;
            case EnumPersistentPlayerDataReason.Login:
            case EnumPersistentPlayerDataReason.New:
                this.ppData = PersistentPlayerData.Read(_reader);
                break;
        }
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write((byte) this.reason);
        switch (this.reason)
        {
            case EnumPersistentPlayerDataReason.ACL_AcceptedInvite:
            case EnumPersistentPlayerDataReason.ACL_DeclinedInvite:
            case EnumPersistentPlayerDataReason.ACL_Invite:
            case EnumPersistentPlayerDataReason.ACL_Removed:
                // ACL reasons still need ppData on the sender, since its PlayerId is written as
                // the first id.
                _writer.Write(this.ppData.PlayerId);
                _writer.Write(this.otherPlayerId);
                break;
            case EnumPersistentPlayerDataReason.Login:
            case EnumPersistentPlayerDataReason.New:
                this.ppData.Write(_writer);
                break;
        }
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        // A received instance has ppData only after a Login or New read. Every other reason,
        // including those with no payload, goes to PersistentPlayerEvent with whatever ids were
        // read, or null if none were.
        if (this.ppData != null)
            _netConnectionCallback.PersistentPlayerLogin(this.ppData);
        else
            _netConnectionCallback.PersistentPlayerEvent(this.playerId, this.otherPlayerId, this.reason);
    }

    public override int GetSize() => 20;
}
