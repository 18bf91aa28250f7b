using System;
using Xunit;

/// <summary>A server, and a client that has connected to it and has its player.</summary>
public sealed class Ends : IDisposable {
	public readonly Game server = new Game(true);

	public readonly Game client = new Game(false);

	public Ends() {
		Assert.True(Game.FramesUntil(() => client.World.localPlayer != null));
	}

	public EntityPlayer2 ClientPlayer {
		get { return (EntityPlayer2)server.World.GetEntity(client.World.GetLocalPlayerId()); }
	}

	public void Dispose() {
		client.Dispose();
		server.Dispose();
	}
}
