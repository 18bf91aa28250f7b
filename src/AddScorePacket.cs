/*
 * Carries a player's kill-count increase from one peer to another. The sender fills the fields
 * through the four-argument constructor and Write. The receiver builds an empty instance, fills it
 * through Read, and Process looks the entity up by id and adds the counts to its score. Field
 * order in Write and Read must match exactly.
 */
using System.IO;
using UnityEngine;

public class AddScorePacket : NetPackage
{
    public int ScoreEntityId;
    public int ZombieKills;
    public int PlayerKills;
    public int otherTeamNumber;

    public AddScorePacket()
    {
    }

    public AddScorePacket(int _entityId, int _zombieKills, int _playerKills, int _otherTeamNumber)
    {
        this.ScoreEntityId = _entityId;
        this.ZombieKills = _zombieKills;
        this.PlayerKills = _playerKills;
        this.otherTeamNumber = _otherTeamNumber;
    }

    public override PackageType GetPackageType() => PackageType.AddScore;

    public override void Read(BinaryReader _reader)
    {
        this.ScoreEntityId = _reader.ReadInt32();
        // Both kill counts and the team number travel as signed 16-bit values, so only -32768 to
        // 32767 survives the round trip.
        this.ZombieKills = _reader.ReadInt16();
        this.PlayerKills = _reader.ReadInt16();
        this.otherTeamNumber = _reader.ReadInt16();
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.ScoreEntityId);
        _writer.Write((short) this.ZombieKills);
        _writer.Write((short) this.PlayerKills);
        _writer.Write((short) this.otherTeamNumber);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        EntityPlayer2 entity = (EntityPlayer2) _world.GetEntity(this.ScoreEntityId);
        // If no entity has this id on the receiving side, the score is dropped.
        if (entity != null)
            entity.AddScore(0, this.ZombieKills, this.PlayerKills, this.otherTeamNumber);
    }

    public override int GetSize() => 20;
}
