using System;
using Xunit;

/// <summary>A server, and a client that has connected to it and has its player, named Client.</summary>
public sealed class Ends : IDisposable {
	public readonly Game server = new Game(true);

	public readonly Game client = Client("Client");

	public Ends() {
		Assert.True(Game.FramesUntil(() => client.World.localPlayer != null));
	}

	/// <summary>Starts a client whose player has the given name.</summary>
	public static Game Client(string _playerName) {
		GameManager.PlayerName = _playerName;
		Game client = new Game(false);
		GameManager.PlayerName = "Player";
		return client;
	}

	public EntityPlayer2 ClientPlayer {
		get { return (EntityPlayer2)server.World.GetEntity(client.World.GetLocalPlayerId()); }
	}

	public void Dispose() {
		client.Dispose();
		server.Dispose();
	}
}
