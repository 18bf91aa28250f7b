using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Sends packages as bytes on the wire, and reads and processes the packages that reach this
/// end. On the server each client is known by the id of its end of the wire.
/// </summary>
public class ConnectionManager : SingletonMonoBehaviour<ConnectionManager> {
	public readonly NetworkPlayer networkPlayer = new NetworkPlayer();

	/// <summary>The server, seen from a client.</summary>
	public NetworkPlayer server;

	public readonly Dictionary<int, ClientInfo> clients = new Dictionary<int, ClientInfo>();

	public int GetEntityIdForClientId(int _clientId) {
		ClientInfo client;
		return clients.TryGetValue(_clientId, out client) ? client.entityId : EntityAlive.InvalidEntityId;
	}

	public void SendToServer(NetPackage _package) {
		Network.Send(networkPlayer, server, toBytes(new List<NetPackage> { _package }));
	}

	public void SendToClient(int _clientId, NetPackage _package) {
		Network.Send(networkPlayer, clients[_clientId].networkPlayer, toBytes(new List<NetPackage> { _package }));
	}

	/// <summary>
	/// Sends the packages to the client whose player is the given entity.
	/// </summary>
	public void SendToConnectedClients(int _entityId, PackageType _packageType, List<NetPackage> _packages) {
		foreach (ClientInfo client in clients.Values) {
			if (client.entityId == _entityId) {
				Network.Send(networkPlayer, client.networkPlayer, toBytes(_packages));
			}
		}
	}

	public void SendToAllConnectedClients(int _channel, NetPackage _package) {
		byte[] data = toBytes(new List<NetPackage> { _package });
		foreach (ClientInfo client in clients.Values) {
			Network.Send(networkPlayer, client.networkPlayer, data);
		}
	}

	private static byte[] toBytes(List<NetPackage> _packages) {
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		foreach (NetPackage package in _packages) {
			package.Write(writer);
		}
		return stream.ToArray();
	}

	/// <summary>
	/// Reads and processes what reached this end. On the server a sender not seen before becomes
	/// a client.
	/// </summary>
	public void ProcessPackages(World _world, INetConnectionCallbacks _callbacks) {
		NetworkPlayer from;
		byte[] data;
		while (Network.Receive(networkPlayer, out from, out data)) {
			if (Network.isServer && !clients.ContainsKey(from.id)) {
				clients[from.id] = new ClientInfo { clientId = from.id, networkPlayer = from };
			}
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			while (reader.BaseStream.Position < data.Length) {
				NetPackage.NetPackageManager.ReadPackage(reader).Process(_world, _callbacks);
			}
		}
	}
}
