/*
 * Ties one end of a game together. On start it fills the process-wide block, item, recipe and text
 * registries, but only while the item list is still empty. It then wires the World, the
 * ChunkStreamer and the ChunkProviderGenerate so that the provider answers the streamer's
 * requests, and it spawns the local player or asks the server for one. Every frame it first points
 * the shared Network flag and ConnectionManager singleton at its own end and lets incoming
 * packages call back into it. It then runs one World.Tick for each clock tick it has fallen
 * behind, moves each player's chunk observer to that player's entity, and drives the streamer and
 * provider. The server-side handlers keep shared tables of clients, observers, player data,
 * persistent players and locked tile entities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The game's start and frame. The start loads the data, builds the block registry, the world,
/// the chunk provider and streamer and the connection manager, and spawns this game's player
/// with its crafting window (a client asks the server for its player first). Each frame runs the
/// packages that came in, the clock, the world tick and the streamer. The packages call it at
/// the end that receives them.
/// </summary>
public class GameManager : MonoBehaviour, INetConnectionCallbacks {
	/// <summary>The view distance of this game's player, in chunks.</summary>
	public static int ChunkViewDim = 1;

	/// <summary>Whether the world is being edited.</summary>
	public static bool IsEditMode;

	/// <summary>The name this game's player signs in with.</summary>
	public static string PlayerName = "Player";

	/// <summary>
	/// The Config folder beside the binary: loadData reads its files, and RequestToSpawnPlayer
	/// sends every file in it to a joining client.
	/// </summary>
	private static readonly string configDir = Path.Combine(AppContext.BaseDirectory, "Data", "Config");

	public World World;

	public bool isServer;

	public ConnectionManager connectionManager;

	public ChunkStreamer chunkStreamer;

	public ChunkProviderGenerate chunkProvider;

	public string gameMode = "Survival";

	public string levelName = "Flat";

	public string gameName = "Game";

	public PersistentPlayerList persistentPlayers = new PersistentPlayerList();

	public readonly Dictionary<string, byte[]> configFiles = new Dictionary<string, byte[]>();

	/// <summary>What the server keeps of each player, by name.</summary>
	public readonly Dictionary<string, PlayerDataFile> playerDataFiles = new Dictionary<string, PlayerDataFile>();

	/// <summary>The tile entities that players have open, with the player's entity id.</summary>
	public readonly Dictionary<TileEntity, int> lockedTileEntities = new Dictionary<TileEntity, int>();

	public string tooltip;

	private readonly HashSet<Vector3i> blockParticles = new HashSet<Vector3i>();

	/// <summary>The players' chunk observers by entity id.</summary>
	private readonly Dictionary<int, ChunkStreamer.ChunkObserver> observers = new Dictionary<int, ChunkStreamer.ChunkObserver>();

	private readonly GameStateManager gameStateManager = new GameStateManager();

	/// <summary>
	/// The last world tick this end has run. Awake starts it at the clock's current value so an end
	/// started later does not replay earlier ticks.
	/// </summary>
	private ulong worldTicks;

	private void Awake() {
		// Captured once here; Update writes it back into Network.isServer every frame.
		isServer = Network.isServer;
		// The registries are the process's: the first start loads them, for every end of a game.
		if (ItemBase.list.Length == 0) {
			loadData();
		}
		connectionManager = gameObject.AddComponent<ConnectionManager>();
		gameObject.AddComponent<Authenticator>();
		World = new World(this, !isServer);
		chunkStreamer = new ChunkStreamer();
		// The streamer is the provider's indicator, so chunkProvider.Update takes the keys the
		// streamer asks for until it gets long.MaxValue. Both objects must exist before Initialize
		// links the streamer to the provider.
		chunkProvider = new ChunkProviderGenerate(World, chunkStreamer);
		chunkStreamer.Initialize(World, chunkProvider, true);
		chunkStreamer.StartThreads();
		worldTicks = GameClock.Instance.WorldTicks;
		Log.Out("Starting the game as " + (isServer ? "server" : "client"));
		if (isServer) {
			// A client's Awake copies Network.server, so the server has to start before any client
			// does.
			Network.server = connectionManager.networkPlayer;
			World.BlockInfo = BlockInfoData.Instance;
			// The server's own player gets entity id 0 at the middle of chunk (0, 0). Its y of 4
			// is the first air layer, since generated ground fills y 0 to 3.
			spawnLocalPlayer(0, new Vector3(8f, ChunkProviderGenerate.GroundHeight, 8f));
		} else {
			connectionManager.server = Network.server;
			// No local player exists yet on a client; it is spawned later, through PlayerId.
			connectionManager.SendToServer(new SpawnPlayerPacket(connectionManager.networkPlayer.id, PlayerName, typeof(EntityPlayer2).Name, string.Empty, ChunkViewDim));
		}
	}

	private void Update() {
		// This end takes the wire while it runs, as each end of a game has its own machine.
		Network.isServer = isServer;
		// Package code that reaches for the ConnectionManager singleton while processing must find
		// this end's manager.
		SingletonMonoBehaviour<ConnectionManager>.Instance = connectionManager;
		connectionManager.ProcessPackages(World, this);
		// A processed package can destroy this game, as PlayerDenied does; the engine's object
		// test then fails and the rest of the frame is skipped.
		if (!this) {
			return;
		}
		if (isServer) {
			// Only the server moves the clock on. With the host's 0.05 s frames, 0.05 × 20 gives
			// one tick per frame.
			GameClock.Instance.Advance(Time.deltaTime);
		}
		// Catches up tick by tick: if the clock is 3 ticks ahead, World.Tick runs 3 times this
		// frame.
		while (worldTicks < GameClock.Instance.WorldTicks) {
			worldTicks++;
			World.Tick();
			// Every 20th tick, one world second, the server broadcasts the client info.
			if (isServer && worldTicks % 20 == 0) {
				connectionManager.SendToAllConnectedClients(0, new ClientInfoPacket(World, connectionManager.clients.Values, connectionManager));
			}
		}
		foreach (KeyValuePair<int, ChunkStreamer.ChunkObserver> observer in observers) {
			// Each observer's entity must still exist, which is why PlayerDisconnected removes the
			// observer before the entity.
			observer.Value.SetPosition(World.GetEntity(observer.Key).GetPosition());
		}
		// The order matters: the streamer first settles which chunks are observed, the provider
		// then adds the chunks asked for, and only then are chunks copied to the engine and, on
		// the server, sent to clients.
		chunkStreamer.UpdateObservedChunks(false);
		chunkProvider.Update();
		chunkStreamer.CopyChunksToUnity();
		if (isServer) {
			chunkStreamer.SendChunksToClients(true, null);
		}
	}

	private void OnDestroy() {
		// A client tells the server it is leaving only once it has a player; the streamer's
		// threads stop in either case.
		if (!isServer && World.localPlayer != null) {
			connectionManager.SendToServer(new PlayerDisconnectPacket(connectionManager.networkPlayer.id, World.localPlayer));
		}
		chunkStreamer.Shutdown();
	}

	/// <summary>
	/// Loads the materials and blocks, the items and the recipes, and the texts.
	/// </summary>
	private static void loadData() {
		// Materials come first because BaseBlock.Initialize looks up each block's material by
		// name.
		XElement blocks = XDocument.Load(Path.Combine(configDir, "blocks.xml")).Root;
		foreach (XElement material in blocks.Elements("material")) {
			BlockMaterial.materials[(string)material.Attribute("name")] = new BlockMaterial {
				isWater = (bool?)material.Attribute("water") ?? false,
				allowedOnFarmland = (bool?)material.Attribute("farmland") ?? false,
				givesSupport = (bool?)material.Attribute("support") ?? false
			};
		}
		TypeTableFactory factory = new TypeTableFactory();
		List<ItemBase> items = new List<ItemBase>();
		foreach (XElement element in blocks.Elements("block")) {
			// The block's class is made by name. Its id indexes BaseBlock.list, which has 256
			// slots, so an id outside 0 to 255 throws.
			BaseBlock block = (BaseBlock)factory.CreateInstanceByName((string)element.Attribute("class"));
			block.blockID = (int)element.Attribute("id");
			block.name = (string)element.Attribute("name");
			foreach (XElement property in element.Elements("property")) {
				block.Properties.Values[(string)property.Attribute("name")] = (string)property.Attribute("value");
			}
			foreach (XElement drop in element.Elements("drop")) {
				EnumDropEvent dropEvent = Enum.Parse<EnumDropEvent>((string)drop.Attribute("event"));
				// Drops are grouped by event, and several drops for one event keep their order in
				// the file.
				if (!block.itemsToDrop.ContainsKey(dropEvent)) {
					block.itemsToDrop[dropEvent] = new List<BaseBlock.DropEntry>();
				}
				block.itemsToDrop[dropEvent].Add(new BaseBlock.DropEntry { name = (string)drop.Attribute("name"), count = (int)drop.Attribute("count") });
			}
			BaseBlock.list[block.blockID] = block;
		}
		// Initialize runs only after every block is in the list, since TurnsInto looks other
		// blocks up by name. Item slot i below 256 mirrors block slot i, with null where no block
		// exists.
		foreach (BaseBlock block in BaseBlock.list) {
			items.Add(block == null ? null : new ItemBase { name = block.name });
			block?.Initialize();
		}
		// The block names are taken before items.xml is read, so an item that reuses a block's
		// slot leaves the name list unchanged.
		BlockInfoData.Instance.blockNames = items.ConvertAll(i => i?.name).ToArray();
		foreach (XElement element in XDocument.Load(Path.Combine(configDir, "items.xml")).Root.Elements("item")) {
			int type = (int)element.Attribute("id");
			// Pads with nulls up to the item's id. For example, with 256 entries an item with id
			// 300 adds 45 nulls, giving a count of 301.
			while (items.Count <= type) {
				items.Add(null);
			}
			items[type] = new ItemBase {
				name = (string)element.Attribute("name"),
				FuelValue = (int?)element.Attribute("fuel") ?? 0,
				RepairAmount = (int?)element.Attribute("repairAmount") ?? 0,
				RepairTime = (float?)element.Attribute("repairTime") ?? 0f,
				RepairTools = ((string)element.Attribute("repairTools"))?.Split(','),
				MaxUseTimes = (int?)element.Attribute("maxUseTimes") ?? 0,
				Weight = (int?)element.Attribute("weight") ?? 0
			};
		}
		// Set before the recipes are read, because they resolve names through ItemBase.GetItem. A
		// non-empty list also makes later starts skip loadData.
		ItemBase.list = items.ToArray();
		foreach (XElement element in XDocument.Load(Path.Combine(configDir, "recipes.xml")).Root.Elements("recipe")) {
			// Defaults are a count of 1, a time of 0 and an empty area. GetCraftableRecipe
			// considers only recipes with an empty area.
			Recipe recipe = new Recipe {
				itemValue = ItemBase.GetItem((string)element.Attribute("name")),
				count = (int?)element.Attribute("count") ?? 1,
				craftingTime = (float?)element.Attribute("time") ?? 0f,
				craftingArea = (string)element.Attribute("area") ?? string.Empty,
				craftingTool = ItemBase.GetItem((string)element.Attribute("tool")),
				scrapable = (bool?)element.Attribute("scrapable") ?? false,
				wildcardForgeCategory = (bool?)element.Attribute("wildcardForge") ?? false
			};
			foreach (XElement ingredient in element.Elements("ingredient")) {
				recipe.AddIngredient(new Vector2i((int)ingredient.Attribute("x"), (int)ingredient.Attribute("y")), ItemBase.GetItem((string)ingredient.Attribute("name")), (int?)ingredient.Attribute("count") ?? 1);
			}
			CraftingManager.AddRecipe(recipe);
		}
		foreach (string line in File.ReadAllLines(Path.Combine(configDir, "Localization.txt"))) {
			// The key runs up to the first comma and the rest is text, so "a,b,c" stores "b,c"
			// under "a".
			int comma = line.IndexOf(',');
			Localization.texts[line.Substring(0, comma)] = line.Substring(comma + 1);
		}
	}

	private void spawnLocalPlayer(int _entityId, Vector3 _position) {
		EntityPlayerLocal player = new EntityPlayerLocal { entityId = _entityId, EntityName = PlayerName };
		World.AddEntity(player);
		World.localPlayer = player;
		player.SetPosition(_position);
		// The local player's observer takes the true flag and no entity id, whereas a remote
		// player's takes false and its own id.
		observers[player.entityId] = chunkStreamer.AddChunkObserver(_position, true, ChunkViewDim, EntityAlive.InvalidEntityId);
		buildCraftingWindow();
	}

	/// <summary>
	/// Builds the crafting window as its view: a child named after each of the window's Transform
	/// fields, with the component that the window looks up there, and the bag and belt that the
	/// recipe list points at. The parts come alive after Initialize, the window last.
	/// </summary>
	private void buildCraftingWindow() {
		List<GameObject> parts = new List<GameObject>();
		// A 5 by 5 grid under this game object; every later part is a child of the grid's
		// transform.
		NGuiInvGridCrafting grid = addPart<NGuiInvGridCrafting>(transform, "Crafting", parts);
		grid.col = grid.row = 5;
		Transform window = grid.transform;
		NGuiInvGridCrafted crafted = addPart<NGuiInvGridCrafted>(window, "CraftedGrid", parts);
		crafted.col = crafted.row = 1;
		NGuiInvGrid bag = addPart<NGuiInvGrid>(window, "Bag", parts);
		bag.col = 8;
		bag.row = 4;
		NGuiInvGrid belt = addPart<NGuiInvGrid>(window, "QuickAccess", parts);
		belt.col = 8;
		belt.row = 1;
		NGuiListCraftableItems recipeList = addPart<NGuiListCraftableItems>(window, "RecipeList", parts);
		// The recipe list gets the transforms of the bag and belt built just above.
		recipeList.InvGridBag = bag.transform;
		recipeList.InvGridQuickAccess = belt.transform;
		grid.CraftedGrid = crafted.transform;
		grid.RecipeList = recipeList.transform;
		grid.btnCraft = addPart<NGuiButtonOnClickHandler>(window, "btnCraft", parts).transform;
		grid.sprPreview = addPart<UISprite>(window, "sprPreview", parts).transform;
		grid.sprPreviewFilled = addPart<UISprite>(window, "sprPreviewFilled", parts).transform;
		grid.sprPreviewPercentage = addPart<UISprite>(window, "sprPreviewPercentage", parts).transform;
		grid.lblTimeValue = addPart<UILabel>(window, "lblTimeValue", parts).transform;
		grid.lblCountValue = addPart<UILabel>(window, "lblCountValue", parts).transform;
		grid.lblOutput = addPart<UILabel>(window, "lblOutput", parts).transform;
		// Initialize runs while every part is still inactive. Reversing the list puts the window,
		// added first, last to be switched on.
		grid.Initialize();
		parts.Reverse();
		foreach (GameObject part in parts) {
			part.SetActive(true);
		}
	}

	private static T addPart<T>(Transform _parent, string _name, List<GameObject> _parts) where T : Component, new() {
		GameObject part = new GameObject(_name);
		// Made inactive before the component is added, so the host's frame loop, which skips
		// objects whose activeSelf is false, cannot update a part before Initialize.
		part.SetActive(false);
		part.transform.parent = _parent;
		_parts.Add(part);
		return part.AddComponent<T>();
	}

	public void ShowTooltip(string _text) {
		tooltip = _text;
	}

	/// <summary>
	/// Puts a stack into the world as an item entity, at the position moved by the offset.
	/// </summary>
	public void DropEntityItemServer(int _itemRawData, int _count, Vector3 _position, Vector3 _motion, Vector3 _offset, DropTypes _dropType, int _entityId) {
		// The raw data is cast to uint as it comes. The drop type is not used, and the item lands
		// at the position plus the offset.
		EntityItem item = new EntityItem { itemStack = new InventoryField(new ItemValue { rawData = (uint)_itemRawData }, _count), motion = _motion };
		World.AddEntity(item);
		item.SetPosition(_position + _offset);
	}

	private TileEntity getTileEntity(int _x, int _y, int _z, int _lootEntityId) {
		// A valid loot entity id picks the tile entity by entity; otherwise it is picked by block
		// position.
		return _lootEntityId == EntityAlive.InvalidEntityId ? World.GetTileEntity(new Vector3i(_x, _y, _z)) : World.GetTileEntity(_lootEntityId);
	}

	/// <summary>
	/// Locks the tile entity for the player, unless another player has it locked; a client asks
	/// the server.
	/// </summary>
	public void TELockServer(int _x, int _y, int _z, int _lootEntityId, int _entityIdThatOpenedIt) {
		if (!isServer) {
			connectionManager.SendToServer(new TELockPacket(_x, _y, _z, _lootEntityId, _entityIdThatOpenedIt));
			return;
		}
		TileEntity tileEntity = getTileEntity(_x, _y, _z, _lootEntityId);
		// The first player to lock keeps the lock; a later lock by anyone, the same player
		// included, changes nothing.
		if (tileEntity != null && !lockedTileEntities.ContainsKey(tileEntity)) {
			lockedTileEntities[tileEntity] = _entityIdThatOpenedIt;
		}
	}

	public void TEUnlockServer(int _x, int _y, int _z, int _lootEntityId) {
		if (!isServer) {
			connectionManager.SendToServer(new TEUnlockPacket(_x, _y, _z, _lootEntityId));
			return;
		}
		TileEntity tileEntity = getTileEntity(_x, _y, _z, _lootEntityId);
		if (tileEntity != null) {
			// Unlocking does not check which player holds the lock.
			lockedTileEntities.Remove(tileEntity);
		}
	}

	public bool HasBlockParticleEffect(Vector3i _blockPos) {
		return blockParticles.Contains(_blockPos);
	}

	public void SpawnBlockParticleEffect(Vector3i _blockPos) {
		blockParticles.Add(_blockPos);
	}

	public void RemoveBlockParticleEffect(Vector3i _blockPos) {
		blockParticles.Remove(_blockPos);
	}

	/// <summary>
	/// The server plays an entity's item action effects and passes them on to its clients.
	/// </summary>
	public void ItemActionEffectsServer(int _entityId, int _slotIdx, int _actionIdx, int _firingState, Vector3 _startPos, Vector3 _direction) {
		ItemActionEffectsClient(_entityId, _slotIdx, _actionIdx, _firingState, _startPos, _direction);
		// The server plays the effects itself first, then sends them to every connected client.
		connectionManager.SendToAllConnectedClients(0, new ItemActionEffectsPacket(_entityId, _slotIdx, _actionIdx, (ItemActionFiringState)_firingState, _startPos, _direction));
	}

	public void ItemActionEffectsClient(int _entityId, int _slotIdx, int _actionIdx, int _firingState, Vector3 _startPos, Vector3 _direction) {
		World.audioManager.PlayOneShot(_entityId, "ItemAction" + _actionIdx + "/" + (ItemActionFiringState)_firingState);
	}

	public void ChunkClusterInfo(int _id, int _blockSize, bool _isResizable, Vector2i _chunkMinPos, Vector2i _chunkMaxPos) {
		// Pads the list with nulls so the index exists. Fixed size is the inverse of resizable.
		while (World.ChunkClusters.Count <= _id) {
			World.ChunkClusters.Add(null);
		}
		World.ChunkClusters[_id] = new ChunkCluster(World, _id, _blockSize, !_isResizable, _chunkMinPos, _chunkMaxPos);
	}

	public void ConfigFileReceived(string _name, byte[] _data) {
		configFiles[_name] = _data;
	}

	public GameStateManager GetGameStateManager() {
		return gameStateManager;
	}

	public void PersistentPlayerLogin(PersistentPlayerData _ppData) {
		persistentPlayers.Players[_ppData.PlayerId] = _ppData;
	}

	/// <summary>
	/// The first player invites the other, declines or accepts the other's invitation, or takes
	/// the other out of its allowance.
	/// </summary>
	public void PersistentPlayerEvent(string _playerId, string _otherPlayerId, EnumPersistentPlayerDataReason _reason) {
		// Invites live on the invited side: an invite adds to the other's list, while declining or
		// accepting removes from the first player's own list. Accepting and removing change both
		// ACLs, so they stay symmetric.
		PersistentPlayerData player = persistentPlayers.Players[_playerId];
		PersistentPlayerData other = persistentPlayers.Players[_otherPlayerId];
		switch (_reason) {
			case EnumPersistentPlayerDataReason.ACL_Invite:
				other.Invites.Add(_playerId);
				break;
			case EnumPersistentPlayerDataReason.ACL_DeclinedInvite:
				player.Invites.Remove(_otherPlayerId);
				break;
			case EnumPersistentPlayerDataReason.ACL_AcceptedInvite:
				player.Invites.Remove(_otherPlayerId);
				player.ACL.Add(_otherPlayerId);
				other.ACL.Add(_playerId);
				break;
			case EnumPersistentPlayerDataReason.ACL_Removed:
				player.ACL.Remove(_otherPlayerId);
				other.ACL.Remove(_playerId);
				break;
		}
	}

	public void SavePlayerData(int _clientId, PlayerDataFile _playerDataFile) {
		// An unknown client maps to the invalid id, and any non-player entity is filtered out. The
		// data is stored by entity name, the same key that RequestToSpawnPlayer looks up.
		EntityPlayer2 player = World.GetEntity(connectionManager.GetEntityIdForClientId(_clientId)) as EntityPlayer2;
		if (player != null) {
			playerDataFiles[player.EntityName] = _playerDataFile;
		}
	}

	public void PlayerDisconnected(int _clientId) {
		int entityId = connectionManager.GetEntityIdForClientId(_clientId);
		ChunkStreamer.ChunkObserver observer;
		// The observer goes before the entity, since Update looks up each observer's entity every
		// frame.
		if (observers.Remove(entityId, out observer)) {
			chunkStreamer.RemoveChunkObserver(observer);
		}
		World.RemoveEntity(entityId);
		connectionManager.clients.Remove(_clientId);
		Log.Out("Client " + _clientId + " disconnected");
	}

	/// <summary>
	/// The server turned this game down, which ends it.
	/// </summary>
	public void PlayerDenied(string _reason) {
		Log.Out("Denied by the server: " + _reason);
		// Destroying the object triggers OnDestroy, which stops the streamer.
		Destroy(gameObject);
	}

	public void PlayerId(int _id, int _teamNumber, PlayerDataFile _playerDataFile) {
		// The team number is not used; the player spawns at the position the server sent.
		spawnLocalPlayer(_id, _playerDataFile.position);
	}

	public void RemoveChunk(long _chunkKey) {
		chunkStreamer.RemoveChunk(_chunkKey);
	}

	public void SetBlocksOnClients(int _exceptClientId, SetBlockPacket _package) {
		foreach (ClientInfo client in connectionManager.clients.Values) {
			if (client.clientId != _exceptClientId) {
				// Echoes the change to every client except the one that sent it.
				connectionManager.SendToClient(client.clientId, _package);
			}
		}
	}

	public void ChangeBlocks(string _persistentPlayerId, List<BlockChangeInfo> _blockChanges) {
		foreach (BlockChangeInfo change in _blockChanges) {
			// Changes apply in list order; the persistent player id is not used here.
			World.SetBlock(change.pos, change.blockValue);
		}
	}

	/// <summary>
	/// Spawns a client's player where it was last, with its chunk observer, and sends the client
	/// its id, the world and the game's data; every client hears that the player logged in.
	/// </summary>
	public void RequestToSpawnPlayer(int _clientId, string _playerName, string _className, string _skinTexture, int _chunkViewDim) {
		PlayerDataFile playerData;
		// A name never seen before starts where the server's own player does.
		if (!playerDataFiles.TryGetValue(_playerName, out playerData)) {
			playerData = new PlayerDataFile { position = new Vector3(8f, ChunkProviderGenerate.GroundHeight, 8f) };
		}
		EntityPlayer2 player = new EntityPlayer2 { EntityName = _playerName };
		World.AddEntity(player);
		player.SetPosition(playerData.position);
		// ProcessPackages registers every new sender before processing its packages, so the
		// requesting client's entry is present.
		connectionManager.clients[_clientId].entityId = player.entityId;
		observers[player.entityId] = chunkStreamer.AddChunkObserver(playerData.position, false, _chunkViewDim, player.entityId);
		string playerId = SingletonMonoBehaviour<Authenticator>.Instance.GetPlayerId(_playerName);
		PersistentPlayerData ppData;
		EnumPersistentPlayerDataReason reason = EnumPersistentPlayerDataReason.Login;
		// A player id with no record yet gets a new one, and the broadcast says New instead of
		// Login.
		if (!persistentPlayers.Players.TryGetValue(playerId, out ppData)) {
			ppData = persistentPlayers.Players[playerId] = new PersistentPlayerData { PlayerId = playerId };
			reason = EnumPersistentPlayerDataReason.New;
		}
		List<NetPackage> packages = new List<NetPackage> {
			new PlayerIdPacket(player.entityId, 0, playerData),
			new WorldInfoPacket(gameMode, levelName, gameName, persistentPlayers),
			new ChunkClusterInfoPacket(0, World.ChunkClusters[0]),
			new GameStatsPacket(GameStats.Instance),
			new RecipesListPacket(),
			new WorldSpawnPointsPacket(World.SpawnPoints),
			new BlockInfoPacket(World.BlockInfo)
		};
		foreach (string file in Directory.GetFiles(configDir)) {
			packages.Add(new ConfigFilePacket(Path.GetFileName(file), File.ReadAllBytes(file)));
		}
		// Sends only to the client whose entity id was set above, with the player id as the first
		// package.
		connectionManager.SendToConnectedClients(player.entityId, PackageType.PlayerId, packages);
		// Every client, including the new one, learns of the login.
		connectionManager.SendToAllConnectedClients(0, new PersistentPlayerDataPacket(ppData, null, reason));
	}

	public void WorldInfo(string _gameMode, string _levelName, string _gameName, PersistentPlayerList _playerList) {
		gameMode = _gameMode;
		levelName = _levelName;
		gameName = _gameName;
		// The client's persistent player list is replaced as a whole.
		persistentPlayers = _playerList;
	}
}
