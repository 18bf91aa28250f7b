/*
 * Distributes each connected player's average ping. On the sender, the three-argument constructor
 * maps each client to its player entity, records the ping on that entity and stores it in two
 * parallel lists. Write and Read move those lists as a count followed by id/ping pairs, and
 * Process on the receiver writes each ping back onto the matching local entity.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ClientInfoPacket : NetPackage
{
    /// <summary>
    /// entityIds and pings are parallel lists: index i in one belongs to index i in the other, and
    /// the code always adds to both together.
    /// </summary>
    private List<int> entityIds = new List<int>();
    private List<int> pings = new List<int>();

    public override PackageType GetPackageType() => PackageType.ClientInfo;

    public override void Read(BinaryReader _reader)
    {
        // Clearing first means a reused instance holds only the pairs from the latest read.
        this.entityIds.Clear();
        this.pings.Clear();
        // The pair count is an unsigned 16-bit value, and each ping is a signed 16-bit value.
        int count = _reader.ReadUInt16();
        for (int index = 0; index < count; ++index)
        {
            this.entityIds.Add(_reader.ReadInt32());
            this.pings.Add(_reader.ReadInt16());
        }
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        _writer.Write((ushort) this.entityIds.Count);
        for (int index = 0; index < this.entityIds.Count; ++index)
        {
            _writer.Write(this.entityIds[index]);
            _writer.Write((short) this.pings[index]);
        }
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        for (int index = 0; index < this.entityIds.Count; ++index)
        {
            EntityPlayer2 entity = (EntityPlayer2) _world.GetEntity(this.entityIds[index]);
            // Ids with no matching entity in this world are skipped.
            if (entity != null)
                entity.pingToServer = this.pings[index];
        }
    }

    public override int GetSize() => 40;

    public ClientInfoPacket()
    {
    }

    public ClientInfoPacket(GameWorld _world, ICollection<ClientInfo> _clients, ConnectionManager _cm)
    {
        this.entityIds.Clear();
        this.pings.Clear();
        foreach (ClientInfo client in (IEnumerable<ClientInfo>) _clients)
        {
            int entityIdForClientId = _cm.GetEntityIdForClientId(client.clientId);
            // Clients that have no player entity yet are left out of the lists.
            if (entityIdForClientId != EntityAlive.InvalidEntityId)
            {
                EntityPlayer2 entity = (EntityPlayer2) _world.GetEntity(entityIdForClientId);
                if (entity != null)
                {
                    // The sender's own entity is updated as well, so its stored ping matches the
                    // value being sent.
                    entity.pingToServer = Network.GetAveragePing(client.networkPlayer);
                    this.entityIds.Add(entityIdForClientId);
                    this.pings.Add(entity.pingToServer);
                }
            }
        }
    }
}
