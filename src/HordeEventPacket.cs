/*
 * Broadcasts a horde event together with an origin point and a reach. A receiving client passes
 * the event to its local player only when that player stands within maxDistance of the origin. The
 * layout is one byte for the event, three floats for the position and one float for the distance.
 */
using System.IO;
using UnityEngine;

public class HordeEventPacket : NetPackage
{
    private AIDirector.HordeEvent hordeEvent;
    private Vector3 position;
    private float maxDistance;

    public HordeEventPacket()
    {
    }

    public HordeEventPacket(AIDirector.HordeEvent _event, Vector3 pos, float maxDist)
    {
        this.hordeEvent = _event;
        this.position = pos;
        this.maxDistance = maxDist;
    }

    public override PackageType GetPackageType() => PackageType.PlayerHordeEvent;

    public override void Read(BinaryReader _reader)
    {
        // The event enum travels as a single byte, so its values must fit in 0 to 255.
        this.hordeEvent = (AIDirector.HordeEvent) _reader.ReadByte();
        this.position[0] = _reader.ReadSingle();
        this.position[1] = _reader.ReadSingle();
        this.position[2] = _reader.ReadSingle();
        this.maxDistance = _reader.ReadSingle();
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write((byte) this.hordeEvent);
        _writer.Write(this.position[0]);
        _writer.Write(this.position[1]);
        _writer.Write(this.position[2]);
        _writer.Write(this.maxDistance);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        EntityPlayerLocal localPlayer = _world.GetLocalPlayer() as EntityPlayerLocal;
        if (localPlayer == null)
            return;
        Vector3 position = localPlayer.GetPosition();
        // Compares squared lengths to avoid a square root. With maxDistance 10 and the player 12
        // units away, 144 > 100 and the event is ignored; at exactly 10 units it is handled.
        if ((position - this.position).sqrMagnitude > this.maxDistance * this.maxDistance)
            return;
        localPlayer.HandleHordeEvent(this.hordeEvent);
    }

    /// <summary>
    /// 21 bytes is the exact payload: 1 for the event plus 4 for each of the five floats.
    /// </summary>
    public override int GetSize() => 21;
}
