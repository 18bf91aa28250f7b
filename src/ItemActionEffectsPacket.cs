/*
 * Relays an entity's item-action event: slot, action, firing state, and an optional start position
 * and direction. A world that is not remote routes it to the game manager's server handler, and a
 * remote world routes it to the client handler. The positions are optional on the wire and guarded
 * by a boolean flag.
 */
using System.IO;
using UnityEngine;

public class ItemActionEffectsPacket : NetPackage
{
    private int entityId;
    private byte slotIdx;
    private byte actionIdx;
    private ItemActionFiringState firingState;
    private Vector3 startPos;
    private Vector3 direction;

    public ItemActionEffectsPacket()
    {
    }

    public ItemActionEffectsPacket(int _entityId, int _slotIdx, int _actionIdx, ItemActionFiringState _firingState, Vector3 _startPos, Vector3 _direction)
    {
        this.entityId = _entityId;
        // Slot and action indexes are truncated to bytes, so only 0 to 255 round-trip.
        this.slotIdx = (byte) _slotIdx;
        this.actionIdx = (byte) _actionIdx;
        this.firingState = _firingState;
        this.startPos = _startPos;
        this.direction = _direction;
    }

    public override PackageType GetPackageType() => PackageType.ItemActionEffects;

    public override void Read(BinaryReader _reader)
    {
        this.entityId = _reader.ReadInt32();
        this.slotIdx = _reader.ReadByte();
        this.actionIdx = _reader.ReadByte();
        // The firing state also travels as a single byte.
        this.firingState = (ItemActionFiringState) _reader.ReadByte();
        if (_reader.ReadBoolean())
        {
            this.startPos = VectorIO.ReadVector3(_reader);
            this.direction = VectorIO.ReadVector3(_reader);
        }
        else
        {
            // A false flag means both vectors were zero on the sender, so restoring zero
            // reproduces them exactly.
            this.startPos = Vector3.zero;
            this.direction = Vector3.zero;
        }
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write(this.entityId);
        _writer.Write(this.slotIdx);
        _writer.Write(this.actionIdx);
        _writer.Write((byte) this.firingState);
        // The vectors are omitted only when both are zero. If either is nonzero, both are sent.
        bool hasPositions = !this.startPos.Equals(Vector3.zero) || !this.direction.Equals(Vector3.zero);
        _writer.Write(hasPositions);
        if (!hasPositions)
            return;
        VectorIO.Write(_writer, this.startPos);
        VectorIO.Write(_writer, this.direction);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        if (!_world.IsRemote())
            _world.GetGameManager().ItemActionEffectsServer(this.entityId, this.slotIdx, this.actionIdx, (int) this.firingState, this.startPos, this.direction);
        else
            _world.GetGameManager().ItemActionEffectsClient(this.entityId, this.slotIdx, this.actionIdx, (int) this.firingState, this.startPos, this.direction);
    }

    public override int GetSize() => 50;
}
