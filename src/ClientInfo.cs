using UnityEngine;

/// <summary>
/// A client connected to the server, and its player once it has one.
/// </summary>
public class ClientInfo {
	public int clientId;

	public NetworkPlayer networkPlayer;

	public int entityId = EntityAlive.InvalidEntityId;
}
