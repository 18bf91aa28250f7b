/*
 * Checks networking in two ways: a write and read round trip over one instance of each listed
 * NetPackage type, and end-to-end flows between a server Game and a client Game set up through
 * Ends. The round trip writes a package to bytes, reads it back through
 * NetPackageManager.ReadPackage and writes the result again, comparing type and bytes. Flow tests
 * queue packages with SendToAllConnectedClients or SendToServer and then run Game.Frames, which
 * updates every game object and so both games, so an effect shows on the other end only after a
 * frame. Process-wide state changed here, such as the CraftTimer stat and the shared block names,
 * is restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class NetworkTests {
	/// <summary>
	/// Serialises into a fresh stream; ToArray returns just the bytes written, ready for an exact
	/// comparison.
	/// </summary>
	private static byte[] bytes(NetPackage _package) {
		MemoryStream stream = new MemoryStream();
		_package.Write(new BinaryWriter(stream));
		return stream.ToArray();
	}

	[Fact]
	public void EveryPackageReadsBackAsItWasWritten() {
		using Game game = new Game();
		Chunk chunk = game.World.ChunkClusters[0].GetChunkSync(WorldChunkCache.MakeChunkKey(0, 0));
		// The chest gives the chunk a tile entity, and the ACL entry and spawn point below give
		// their packets non-empty data to carry.
		game.World.SetBlockRPC(new Vector3i(2, 4, 2), Game.Block("chest"));
		PersistentPlayerData player = new PersistentPlayerData { PlayerId = "player:A" };
		player.ACL.Add("player:B");
		PersistentPlayerList players = new PersistentPlayerList();
		players.Players[player.PlayerId] = player;
		game.World.SpawnPoints.Add(new Vector3i(1, 2, 3));
		NetPackage[] packages = {
			new AddScorePacket(1, 2, 3, 4), new BlockInfoPacket(BlockInfoData.Instance), new ChunkClusterInfoPacket(0, game.World.ChunkClusters[0]),
			new ChunkSend(chunk), new RemoveChunkPacket(chunk.Key), new ClientInfoPacket(), new ConfigFilePacket("a.xml", new byte[] { 1, 2 }),
			new GameStatsPacket(GameStats.Instance), new ItemActionEffectsPacket(1, 2, 3, ItemActionFiringState.Loop, new Vector3(1f, 2f, 3f), new Vector3(0f, 1f, 0f)),
			new PersistentPlayerDataPacket(player, null, EnumPersistentPlayerDataReason.Login),
			new PlayerDataPacket(7, game.World.GetLocalPlayer()), new PlayerDeniedPacket("full"), new PlayerDisconnectPacket(7, game.World.GetLocalPlayer()),
			new HordeEventPacket(AIDirector.HordeEvent.Spawn, new Vector3(1f, 2f, 3f), 50f), new PlayerIdPacket(5, 1, new PlayerDataFile()), new RecipesListPacket(),
			new SpawnPlayerPacket(7, "A", "EntityPlayer2", "skin", 3), new SetBlockPacket(player, new List<BlockChangeInfo> { new BlockChangeInfo(new Vector3i(1, 2, 3), Game.Block("door", 4)) }),
			new TELockPacket(1, 2, 3, 4, 5), new TEUnlockPacket(1, 2, 3, 4), new WorldInfoPacket("Survival", "Flat", "Game", players),
			new WorldSpawnPointsPacket(game.World.SpawnPoints)
		};
		foreach (NetPackage package in packages) {
			byte[] written = bytes(package);
			NetPackage read = NetPackage.NetPackageManager.ReadPackage(new BinaryReader(new MemoryStream(written)));
			Assert.Equal(package.GetType(), read.GetType());
			// Comparing the second write with the first means any field read differently from how
			// it was written changes the bytes.
			Assert.Equal(written, bytes(read));
		}
	}

	[Fact]
	public void AClientIsGivenItsPlayerTheWorldAndTheGamesData() {
		using Ends ends = new Ends();
		EntityPlayer2 player = ends.ClientPlayer;
		Assert.Equal("Client", player.EntityName);
		// The server maps the client's network id to the entity id of the player it spawned for
		// that client.
		Assert.Equal(player.entityId, ends.server.gm.connectionManager.GetEntityIdForClientId(ends.client.gm.connectionManager.networkPlayer.id));
		// The client built its player's own crafting window, the newest one.
		Assert.Same(ends.client.gm.transform, NGuiInvGridCrafting.Instance.transform.parent);
		// The recipes.xml delivered to the client matches the file under Data/Config byte for
		// byte.
		Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", "Config", "recipes.xml")), ends.client.gm.configFiles["recipes.xml"]);
		Assert.True(ends.client.gm.persistentPlayers.Players.ContainsKey("player:Client"));

		ConnectionManager server = ends.server.gm.connectionManager;
		ends.server.World.SpawnPoints.Add(new Vector3i(1, 4, 1));
		server.SendToAllConnectedClients(0, new WorldSpawnPointsPacket(ends.server.World.SpawnPoints));
		server.SendToAllConnectedClients(0, new RecipesListPacket());
		server.SendToAllConnectedClients(0, new WorldInfoPacket("Creative", "Hills", "Other", ends.server.gm.persistentPlayers));
		server.SendToAllConnectedClients(0, new ChunkClusterInfoPacket(1, new ChunkCluster(ends.server.World, 1, 2, true, new Vector2i(-1, -1), new Vector2i(1, 1))));
		server.SendToAllConnectedClients(0, new BlockInfoPacket(new BlockInfoData { blockNames = new[] { "air", "stone" } }));
		// Recipes are cleared before the frame runs, so the recipes counted afterwards are ones
		// loaded during that frame.
		CraftingManager.ClearAllRecipes();
		// The names are read into the process's one BlockInfoData, which the server shares here.
		string[] blockNames = BlockInfoData.Instance.blockNames;
		try {
			Game.Frames(1);
			Assert.Equal(new[] { "air", "stone" }, ends.client.World.BlockInfo.blockNames);
		} finally {
			// The saved names are put back even if the assertion fails, since later tests read the
			// same shared BlockInfoData.
			BlockInfoData.Instance.blockNames = blockNames;
		}
		Assert.Equal(new Vector3i(1, 4, 1), Assert.Single(ends.client.World.SpawnPoints));
		Assert.Equal(5, CraftingManager.GetAllRecipes().Length);
		Assert.Equal(new[] { "Creative", "Hills", "Other" }, new[] { ends.client.gm.gameMode, ends.client.gm.levelName, ends.client.gm.gameName });
		ChunkCluster cluster = ends.client.World.ChunkClusters[1];
		// The cluster arrives with the id 1, block size 2, fixed size and maximum chunk x of 1
		// that it was built with.
		Assert.True(cluster.BlockSize == 2 && cluster.IsFixedSize && cluster.ChunkMaxPos.x == 1);
	}

	[Fact]
	public void GameStatsFromTheServerAreApplied() {
		using Ends ends = new Ends();
		try {
			// The stat is set to 2, sent, then set back to 1. GameStats is process-wide, so
			// reading 2 after the frame shows the client applied the packet.
			GameStats.SetInt(EnumGameStats.CraftTimer, 2);
			ends.server.gm.connectionManager.SendToAllConnectedClients(0, new GameStatsPacket(GameStats.Instance));
			GameStats.SetInt(EnumGameStats.CraftTimer, 1);
			Game.Frames(1);
			Assert.Equal(2, GameStats.GetInt(EnumGameStats.CraftTimer));
		} finally {
			GameStats.SetInt(EnumGameStats.CraftTimer, 1);
		}
	}

	[Fact]
	public void BlockChangesGoThroughTheServerToEveryClient() {
		using Ends ends = new Ends();
		// Waits until the client has the block at y 3, which shows its chunk has arrived.
		Assert.True(Game.FramesUntil(() => ends.client.World.GetBlock(2, 3, 2).type != 0));
		ends.client.World.SetBlockRPC(new Vector3i(2, 4, 2), Game.Block("door"));
		// A client's SetBlockRPC leaves its own world unchanged until the server echoes the
		// change; after 2 frames both ends hold the door and the client has its LockedTileEntity.
		Assert.Equal(0, ends.client.World.GetBlock(2, 4, 2).type);
		Game.Frames(2);
		Assert.Equal(Game.Block("door"), ends.server.World.GetBlock(2, 4, 2));
		Assert.Equal(Game.Block("door"), ends.client.World.GetBlock(2, 4, 2));
		Assert.IsType<LockedTileEntity>(ends.client.World.GetTileEntity(new Vector3i(2, 4, 2)));
	}

	[Fact]
	public void AClientsLocksReachTheServerAndTheServersTileEntitiesReachTheClient() {
		using Ends ends = new Ends();
		Assert.True(Game.FramesUntil(() => ends.client.World.GetBlock(2, 3, 2).type != 0));
		Vector3i chest = new Vector3i(2, 4, 2), fire = new Vector3i(4, 4, 2);
		ends.server.World.SetBlockRPC(chest, Game.Block("chest"));
		ends.server.World.SetBlockRPC(fire, Game.Block("campfire"));
		Game.Frames(1);
		// The client's activation reaches the server after a frame, and the server records the
		// lock for the client's player.
		Assert.True(ends.client.World.ActivateBlock(chest, 0, ends.client.World.localPlayer));
		Game.Frames(1);
		TileEntity onServer = ends.server.World.GetTileEntity(chest);
		Assert.Equal(ends.ClientPlayer.entityId, ends.server.gm.lockedTileEntities[onServer]);
		// The server's own player is refused while the client's player has it.
		Assert.True(ends.server.World.ActivateBlock(chest, 0, ends.server.World.localPlayer));
		Assert.Equal(ends.ClientPlayer.entityId, ends.server.gm.lockedTileEntities[onServer]);
		// Unlocking with InvalidEntityId frees the chest, after which the server's player can take
		// the lock.
		ends.client.gm.TEUnlockServer(chest.x, chest.y, chest.z, EntityAlive.InvalidEntityId);
		Game.Frames(1);
		Assert.Empty(ends.server.gm.lockedTileEntities);
		Assert.True(ends.server.World.ActivateBlock(chest, 0, ends.server.World.localPlayer));
		Assert.Equal(ends.server.World.localPlayer.entityId, ends.server.gm.lockedTileEntities[onServer]);

		((TileEntityCampfire)ends.server.World.GetTileEntity(fire)).SetFuel(new[] { Game.Stack("coal", 2), default(InventoryField), default(InventoryField) });
		TileEntityCampfire onClient = (TileEntityCampfire)ends.client.World.GetTileEntity(fire);
		Assert.True(Game.TicksUntil(() => onClient.CanOperate(GameClock.Instance.WorldTicks)) > 0);
		Assert.Equal(ItemBase.GetItem("coal"), onClient.GetBurningItemValue());
	}

	[Fact]
	public void ADoorPlacedByAClientsPlayerIsItsPlayersAtEveryEnd() {
		using Ends ends = new Ends();
		using Game second = Ends.Client("Second");
		Assert.True(Game.FramesUntil(() => ends.client.World.GetBlock(2, 3, 2).type != 0));
		Vector3i pos = new Vector3i(2, 4, 2);
		ends.client.World.PlaceBlock(pos, Game.Block("door"), ends.client.World.localPlayer);
		BaseBlock door = BaseBlock.list[Game.Block("door").type];
		foreach (World world in new[] { ends.server.World, second.World }) {
			// TicksUntil returns 0 when the condition already holds, so ">= 0" accepts a door
			// whose owner data had arrived before the first check.
			Assert.True(Game.TicksUntil(() => door.GetActivationText(world, world.GetBlock(pos), pos, ends.server.World.localPlayer) == "No Access") >= 0);
			Assert.Equal("Press <{0}> to use", door.GetActivationText(world, world.GetBlock(pos), pos, ends.ClientPlayer));
		}
	}

	[Fact]
	public void ScoresPingsHordesAndItemEffectsReachThePlayers() {
		using Ends ends = new Ends();
		EntityPlayerLocal player = ends.client.World.localPlayer;
		// A ping of -1 marks that no reply has been seen yet; any value of 0 or more after the
		// frames shows one arrived.
		player.pingToServer = -1;
		ConnectionManager server = ends.server.gm.connectionManager;
		server.SendToAllConnectedClients(0, new AddScorePacket(player.entityId, 2, 1, 0));
		// A horde warning far away at (500, 4, 500) plays no sound on the client, while the spawn
		// at the player's position does, so the played list holds exactly the spawn and the item
		// action.
		server.SendToAllConnectedClients(0, new HordeEventPacket(AIDirector.HordeEvent.Warning, new Vector3(500f, 4f, 500f), 50f));
		server.SendToAllConnectedClients(0, new HordeEventPacket(AIDirector.HordeEvent.Spawn, player.GetPosition(), 50f));
		ends.client.gm.connectionManager.SendToServer(new ItemActionEffectsPacket(player.entityId, 0, 1, ItemActionFiringState.Start, Vector3.zero, Vector3.zero));
		Game.Frames(21);
		Assert.Equal(2, player.KilledZombies);
		Assert.Equal(1, player.KilledPlayers);
		Assert.True(player.pingToServer >= 0);
		Assert.Equal(new[] { player.entityId + ":Horde/Spawn", player.entityId + ":ItemAction1/Start" }, ends.client.World.audioManager.played);
		Assert.Contains(player.entityId + ":ItemAction1/Start", ends.server.World.audioManager.played);
	}

	[Fact]
	public void PersistentPlayersLogInAndChangeTheirAllowances() {
		using Ends ends = new Ends();
		ConnectionManager server = ends.server.gm.connectionManager;
		PersistentPlayerData a = new PersistentPlayerData { PlayerId = "player:A" };
		PersistentPlayerData b = new PersistentPlayerData { PlayerId = "player:B" };
		// A logs in, B is created, and A invites B; B's invites then list A.
		server.SendToAllConnectedClients(0, new PersistentPlayerDataPacket(a, null, EnumPersistentPlayerDataReason.Login));
		server.SendToAllConnectedClients(0, new PersistentPlayerDataPacket(b, null, EnumPersistentPlayerDataReason.New));
		server.SendToAllConnectedClients(0, new PersistentPlayerDataPacket(a, "player:B", EnumPersistentPlayerDataReason.ACL_Invite));
		Game.Frames(1);
		Dictionary<string, PersistentPlayerData> players = ends.client.gm.persistentPlayers.Players;
		Assert.Contains("player:A", players["player:B"].Invites);
		// B's acceptance clears the invite and puts each player in the other's ACL; A's removal of
		// B empties both lists.
		server.SendToAllConnectedClients(0, new PersistentPlayerDataPacket(b, "player:A", EnumPersistentPlayerDataReason.ACL_AcceptedInvite));
		Game.Frames(1);
		Assert.Empty(players["player:B"].Invites);
		Assert.Contains("player:A", players["player:B"].ACL);
		Assert.Contains("player:B", players["player:A"].ACL);
		server.SendToAllConnectedClients(0, new PersistentPlayerDataPacket(a, "player:B", EnumPersistentPlayerDataReason.ACL_Removed));
		Game.Frames(1);
		Assert.Empty(players["player:A"].ACL);
		Assert.Empty(players["player:B"].ACL);
	}

	[Fact]
	public void APlayerLeavingIsSavedAndDropped() {
		// Ends is not disposed as a whole, because the client is disposed partway through; only
		// the server is disposed at the end.
		Ends ends = new Ends();
		using Game server = ends.server;
		EntityPlayer2 player = ends.ClientPlayer;
		ends.client.World.localPlayer.SetPosition(new Vector3(20f, 4f, 20f));
		// The client's player data, with its moved position, is stored by the server under the
		// player's name.
		ends.client.gm.connectionManager.SendToServer(new PlayerDataPacket(ends.client.gm.connectionManager.networkPlayer.id, ends.client.World.localPlayer));
		Game.Frames(1);
		Assert.Equal(new Vector3(20f, 4f, 20f), server.gm.playerDataFiles["Client"].position);
		// Disposing the client's game disconnects it; after a frame the server has removed its
		// player entity and its client entry.
		ends.client.Dispose();
		Game.Frames(1);
		Assert.Null(server.World.GetEntity(player.entityId));
		Assert.Empty(server.gm.connectionManager.clients);
	}

	[Fact]
	public void ADenialEndsTheClientsGame() {
		using Ends ends = new Ends();
		ends.server.gm.connectionManager.SendToAllConnectedClients(0, new PlayerDeniedPacket("The server is full"));
		Game.Frames(1);
		// A destroyed Unity object converts to false, so this shows the denial ended the client's
		// GameManager.
		Assert.False(ends.client.gm);
	}
}
