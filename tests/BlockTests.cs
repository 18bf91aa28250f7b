/*
 * Exercises block behaviour inside one hosted Game per test: crop and fence growth, farmland
 * moisture, pickups, support, entity effects, doors, light switches, tile-entity blocks and power
 * blocks. Each test writes blocks with SetBlockRPC, SetBlock or PlaceBlock, drives time with
 * Game.Frames or Game.TicksUntil, and then asserts on block names, meta values and tile entities.
 * blockAt resolves a position to its definition, so the name checks compare block types rather
 * than whole BlockValues. A test that flips a process-wide flag such as GameManager.IsEditMode
 * restores it in a finally block, because all tests run one after another in the same process.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests {
	/// <summary>
	/// Indexes BaseBlock.list by the stored type, so callers get the definition's name and methods
	/// rather than the raw BlockValue.
	/// </summary>
	private static BaseBlock blockAt(World _world, Vector3i _pos) {
		return BaseBlock.list[_world.GetBlock(_pos).type];
	}

	[Fact]
	public void CropsGrowToStageOneThenTurnIntoTheirBlock() {
		using Game game = new Game();
		// Both crops reuse the same position, and each pass overwrites what the previous one grew.
		foreach (string crop in new[] { "blueberryPlant", "blueberryCrop" }) {
			Vector3i pos = new Vector3i(2, 4, 2);
			game.World.SetBlockRPC(pos, Game.Block(crop));
			// TicksUntil returns -1 when it gives up after 2000 ticks and 0 when the condition
			// already holds, so "> 0" demands that at least one tick ran and that growth happened
			// within the limit.
			Assert.True(Game.TicksUntil(() => game.World.GetBlock(pos).meta == 1) > 0);
			// At stage 1 the block still has its own type; the swap to the bush comes only with
			// the following growth.
			Assert.Equal(crop, blockAt(game.World, pos).name);
			Assert.True(Game.TicksUntil(() => blockAt(game.World, pos).name == "blueberryBush") > 0);
		}
	}

	[Fact]
	public void FenceGrowsTwoHighAndWaitsForRoomAbove() {
		using Game game = new Game();
		// Ground directly above the sapling takes away the room it needs to grow upward.
		game.World.SetBlockRPC(new Vector3i(2, 5, 2), Game.Block("ground"));
		game.World.SetBlockRPC(new Vector3i(2, 4, 2), Game.Block("fenceSapling"));
		// The sapling still reaches meta 2 while it is blocked.
		Assert.True(Game.TicksUntil(() => game.World.GetBlock(2, 4, 2).meta == 2) > 0);
		// 200 frames of 0.05 seconds make ten seconds, and the meta must still be 2 afterwards, so
		// a blocked sapling waits rather than advancing.
		Game.Frames(200);
		Assert.Equal(2, game.World.GetBlock(2, 4, 2).meta);
		game.World.SetBlockRPC(new Vector3i(2, 5, 2), BlockValue.Air);
		Assert.True(Game.TicksUntil(() => blockAt(game.World, new Vector3i(2, 6, 2)).name == "fencePost") > 0);
		for (int y = 4; y <= 6; y++) {
			Assert.Equal("fencePost", blockAt(game.World, new Vector3i(2, y, 2)).name);
		}
		// Only the top post of the grown column carries meta2 2; the two posts below it carry 1.
		Assert.Equal(new byte[] { 1, 1, 2 }, new[] { game.World.GetBlock(2, 4, 2).meta2, game.World.GetBlock(2, 5, 2).meta2, game.World.GetBlock(2, 6, 2).meta2 });
	}

	[Fact]
	public void FarmlandKeepsMoistNearWaterAndDriesAwayFromIt() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 3, 2);
		// The water is four blocks along x from the farmland, on the same level.
		game.World.SetBlockRPC(new Vector3i(6, 3, 2), Game.Block("water"));
		game.World.SetBlockRPC(pos, Game.Block("farmland"));
		// Meta 7 is the moist value the farmland reaches while the water is present.
		Assert.True(Game.TicksUntil(() => game.World.GetBlock(pos).meta == 7) > 0);
		game.World.SetBlockRPC(new Vector3i(6, 3, 2), Game.Block("ground"));
		// Randomly ticked, it dries over many ticks.
		Assert.True(Game.TicksUntil(() => game.World.GetBlock(pos).meta == 0) > 10);
		// A plant standing on the dry farmland keeps it from reverting, even after 200 frames.
		game.World.SetBlockRPC(new Vector3i(2, 4, 2), Game.Block("blueberryPlant", 2));
		Game.Frames(200);
		Assert.Equal("farmland", blockAt(game.World, pos).name);
		// With the plant removed, the dry farmland turns back to ground.
		game.World.SetBlockRPC(new Vector3i(2, 4, 2), BlockValue.Air);
		Assert.True(Game.TicksUntil(() => blockAt(game.World, pos).name == "ground") > 0);
	}

	[Fact]
	public void FarmlandRevertsUnderABlockThatMayNotStandOnItAndUnderSteps() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 3, 2);
		// No frames run between these steps, so each assertion shows the effect of a single set
		// call.
		game.World.SetBlock(pos, Game.Block("farmland"));
		game.World.SetBlockRPC(new Vector3i(2, 4, 2), Game.Block("blueberryBush"));
		Assert.Equal("farmland", blockAt(game.World, pos).name);
		// Ground placed on top reverts the farmland immediately, whereas the bush just above was
		// allowed to stand on it.
		game.World.SetBlockRPC(new Vector3i(2, 4, 2), Game.Block("ground"));
		Assert.Equal("ground", blockAt(game.World, pos).name);

		game.World.SetBlock(new Vector3i(2, 4, 2), BlockValue.Air);
		game.World.SetBlock(pos, Game.Block("farmland"));
		EntityAlive zombie = new EntityAlive();
		game.World.AddEntity(zombie);
		int steps = 0;
		// Each pass moves the zombie onto the farmland again. The cap of 1000 steps ends the loop
		// when the block never reverts, leaving the assertion below to report the failure.
		while (blockAt(game.World, pos).name == "farmland" && steps < 1000) {
			zombie.SetPosition(new Vector3(2.5f, 4f, 2.5f));
			steps++;
		}
		Assert.Equal("ground", blockAt(game.World, pos).name);
	}

	[Fact]
	public void PickupColumnCarriesItsHeightAndGoesToTheBagWhenActivated() {
		using Game game = new Game();
		for (int y = 4; y <= 6; y++) {
			// Three bushes stacked in one column; each reports meta 3, the height of the column.
			game.World.SetBlockRPC(new Vector3i(2, y, 2), Game.Block("blueberryBush"));
		}
		Vector3i pos = new Vector3i(2, 6, 2);
		BlockValue bush = game.World.GetBlock(pos);
		Assert.Equal(new byte[] { 3, 3, 3 }, new[] { game.World.GetBlock(2, 4, 2).meta, game.World.GetBlock(2, 5, 2).meta, bush.meta });
		EntityPlayer2 player = game.World.GetLocalPlayer();
		// The top of a three-high column offers 6 blueberries, twice its height, while a lone bush
		// below offers 2.
		Assert.Equal("Press <{0}> to pick up 6 blueberries", blockAt(game.World, pos).GetActivationText(game.World, bush, pos, player));

		// A lone bush, placed or grown from a plant, counts itself.
		Vector3i placed = new Vector3i(5, 4, 5), grown = new Vector3i(7, 4, 7);
		game.World.PlaceBlock(placed, Game.Block("blueberryBush"), player);
		game.World.SetBlockRPC(grown, Game.Block("blueberryPlant", 1));
		Assert.True(Game.TicksUntil(() => blockAt(game.World, grown).name == "blueberryBush") > 0);
		foreach (Vector3i lone in new[] { placed, grown }) {
			Assert.Equal("Press <{0}> to pick up 2 blueberries", blockAt(game.World, lone).GetActivationText(game.World, game.World.GetBlock(lone), lone, player));
			// Activation succeeds and empties the position, so the block type becomes 0.
			Assert.True(game.World.ActivateBlock(lone, 0, player));
			Assert.Equal(0, game.World.GetBlock(lone).type);
		}
		// The two lone bushes give 2 + 2 = 4 blueberries into the first bag slot.
		Assert.Equal(4, NGuiInvGridCrafting.Instance.uiBag.items[0].count);

		// A transfer fills the stacks of its item first, then empty slots, a full stack each.
		NGuiInvGridCrafting window = NGuiInvGridCrafting.Instance;
		window.uiBag.items[5] = Game.Stack("blueberries", 60);
		InventoryField berries = Game.Stack("blueberries", 130);
		// Trace with 130 berries: slot 0 goes from 4 to 64 (60 used), slot 5 from 60 to 64 (4
		// used), and the remaining 66 fill slot 1 to 64 and put 2 in slot 2.
		Assert.True(NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(window.uiBag, window.uiQuickAccess, ref berries, null, null));
		Assert.Equal(new[] { 64, 64, 2, 0, 0, 64 }, window.uiBag.items[..6].Select(i => i.count));

		// The bag and belt have room for 2 more blueberries only; the other 4 drop to the ground.
		foreach (NGuiInvGrid grid in new[] { window.uiBag, window.uiQuickAccess }) {
			// Every bag and belt slot is filled with coal, so belt slot 7, topped up below, is the
			// only place blueberries can go.
			for (int i = 0; i < grid.items.Length; i++) {
				grid.items[i] = Game.Stack("coal", 64);
			}
		}
		// 62 of 64 leaves room for exactly 2 of the 6 berries picked from the column top.
		window.uiQuickAccess.items[7] = Game.Stack("blueberries", 62);
		Assert.True(game.World.ActivateBlock(pos, 0, player));
		Assert.Equal(64, window.uiQuickAccess.items[7].count);
		Assert.Equal(0, game.World.GetBlock(pos).type);
		// With the top bush removed, the bush below reports meta 2, the column's new height.
		Assert.Equal(2, game.World.GetBlock(2, 5, 2).meta);
		// The 4 berries that did not fit appear as an item entity in the world.
		Assert.Contains(game.World.Entities.Values, e => e is EntityItem item && item.itemStack.count == 4);
	}

	[Fact]
	public void PickupIsTakenByAPlayerWalkingIntoIt() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 4, 2);
		game.World.SetBlockRPC(pos, Game.Block("blueberryBush"));
		EntityAlive zombie = new EntityAlive();
		game.World.AddEntity(zombie);
		// A non-player entity walking into the bush leaves it in place.
		zombie.SetPosition(new Vector3(2.5f, 4f, 2.5f));
		Assert.Equal("blueberryBush", blockAt(game.World, pos).name);
		// Moving the local player into the bush removes it at once and leaves an item entity
		// holding 2 blueberries.
		game.World.GetLocalPlayer().SetPosition(new Vector3(2.5f, 4f, 2.5f));
		Assert.Equal(0, game.World.GetBlock(pos).type);
		Assert.Contains(game.World.Entities.Values, e => e is EntityItem item && item.itemStack.itemValue.Equals(ItemBase.GetItem("blueberries")) && item.itemStack.count == 2);
	}

	[Fact]
	public void UnsupportedBlockTakesAVariantAndBreaksWhenItsSupportGoes() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 4, 2);
		HashSet<int> variants = new HashSet<int>();
		// A hundred placements at one spot gather the meta variants chosen. The test expects more
		// than one distinct value, all within 0 to 14.
		for (int i = 0; i < 100; i++) {
			game.World.PlaceBlock(pos, Game.Block("rubble"), game.World.GetLocalPlayer());
			variants.Add(game.World.GetBlock(pos).meta);
		}
		Assert.True(variants.Count > 1 && variants.Min() >= 0 && variants.Max() <= 14);
		// The fence post below is support enough for the rubble to stay.
		game.World.SetBlockRPC(new Vector3i(2, 3, 2), Game.Block("fencePost"));
		Assert.Equal("rubble", blockAt(game.World, pos).name);
		// Destroying the support removes the rubble within the same call, with no frames run.
		game.World.DestroyBlock(new Vector3i(2, 3, 2), game.World.GetLocalPlayerId());
		Assert.Equal(0, game.World.GetBlock(pos).type);
	}

	[Fact]
	public void EntitiesBounceOnPadsAndSlowInWebs() {
		using Game game = new Game();
		game.World.SetBlockRPC(new Vector3i(2, 3, 2), Game.Block("bouncePad"));
		game.World.SetBlockRPC(new Vector3i(5, 4, 5), Game.Block("web"));
		// Starting speed 7 gives a known value to compare the web's effect against.
		EntityAlive zombie = new EntityAlive { speed = 7f };
		game.World.AddEntity(zombie);
		zombie.SetPosition(new Vector3(2.5f, 4f, 2.5f));
		// Entering the space above the bounce pad sets the upward motion to 3.
		Assert.Equal(3f, zombie.motion.y);
		zombie.SetPosition(new Vector3(5.5f, 4f, 5.5f));
		// Speed falls from 7 to 2 on the first move into the web and to 0 on the second.
		Assert.Equal(2f, zombie.speed);
		zombie.SetPosition(new Vector3(5.5f, 4f, 5.5f));
		Assert.Equal(0f, zombie.speed);
		// Beside the web's inset box, the entity is not slowed.
		zombie.speed = 7f;
		zombie.SetPosition(new Vector3(4.66f, 4f, 5.5f));
		Assert.Equal(7f, zombie.speed);
		// A separate check that the torch holder's definition counts as attachable.
		Assert.True(BaseBlock.list[Game.Block("torchHolder").type].IsAttachable());
	}

	[Fact]
	public void DoorGivesItsLowerHalfToTheOwnerAndTellsWhoMayUseIt() {
		using Game game = new Game();
		// The upper half's placer becomes the owner of the lower half's tile entity.
		EntityPlayer2 stranger = game.World.GetLocalPlayer();
		// The owner is created but never added to the world; its name alone is what the ownership
		// check compares.
		EntityPlayer2 owner = new EntityPlayer2 { EntityName = "Owner" };
		game.World.PlaceBlock(new Vector3i(2, 4, 2), Game.Block("door"), stranger);
		game.World.PlaceBlock(new Vector3i(2, 5, 2), Game.Block("door"), owner);
		Vector3i upper = new Vector3i(2, 5, 2);
		BaseBlock door = blockAt(game.World, upper);
		Assert.Equal("Press <{0}> to use", door.GetActivationText(game.World, game.World.GetBlock(upper), upper, owner));
		// Any player other than the owner sees No Access on the door.
		Assert.Equal("No Access", door.GetActivationText(game.World, game.World.GetBlock(upper), upper, stranger));
		game.World.PlaceBlock(new Vector3i(5, 4, 5), Game.Block("windowDoor"), owner);
		// Passing a windowDoor value to the door definition yields null rather than text.
		Assert.Null(door.GetActivationText(game.World, Game.Block("windowDoor"), new Vector3i(5, 4, 5), owner));
		// Clearing the chunk's tile entities takes the door's ownership data away, and the text
		// then becomes an empty string instead of null.
		game.World.ChunkClusters[0].GetChunkSync(WorldChunkCache.MakeChunkKey(0, 0)).tileEntities.Clear();
		Assert.Equal(string.Empty, door.GetActivationText(game.World, game.World.GetBlock(upper), upper, owner));
	}

	[Fact]
	public void LightSwitchTogglesItsLightInTheEditorOnly() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 4, 2);
		game.World.SetBlockRPC(pos, Game.Block("lightSwitch"));
		// Waits for chunk (0,0) to have a displayed game object, because the switch's Light child
		// and its LightLOD are found under that chunk's block entity.
		Assert.True(Game.FramesUntil(() => game.World.ChunkClusters[0].DisplayedChunkGameObjects.ContainsKey(WorldChunkCache.MakeChunkKey(0, 0))));
		BaseBlock lightSwitch = blockAt(game.World, pos);
		EntityPlayer2 player = game.World.GetLocalPlayer();
		// Outside edit mode the switch offers no text and refuses activation, both through the
		// world and when called directly.
		Assert.Null(lightSwitch.GetActivationText(game.World, game.World.GetBlock(pos), pos, player));
		Assert.False(game.World.ActivateBlock(pos, 0, player));
		Assert.False(lightSwitch.OnBlockActivated(game.World, pos, 0, game.World.GetBlock(pos), player));
		GameManager.IsEditMode = true;
		try {
			Assert.Equal("Switch light on", lightSwitch.GetActivationText(game.World, game.World.GetBlock(pos), pos, player));
			// Off, the switch gives light 0. Activation sets meta 2, which gives light 15 and
			// switches the LightLOD on.
			Assert.Equal(0, lightSwitch.GetLightValue(game.World.GetBlock(pos)));
			Assert.True(game.World.ActivateBlock(pos, 0, player));
			Assert.Equal(2, game.World.GetBlock(pos).meta);
			Assert.Equal(15, lightSwitch.GetLightValue(game.World.GetBlock(pos)));
			Assert.True(game.World.GetChunkSync(0, 0, 0).GetBlockEntity(pos).transform.Find("Light").GetComponent<LightLOD>().bSwitchedOn);
			Assert.Equal("Switch light off", lightSwitch.GetActivationText(game.World, game.World.GetBlock(pos), pos, player));
		} finally {
			GameManager.IsEditMode = false;
		}
	}

	[Fact]
	public void ContainersAndCampfiresHoldTheirTileEntityAndAskTheServerForTheLock() {
		using Game game = new Game();
		EntityPlayer2 player = game.World.GetLocalPlayer();
		// Both passes use the same position; the chest is destroyed at the end of the first pass,
		// so the campfire is placed on an empty spot.
		foreach (string name in new[] { "chest", "campfire" }) {
			Vector3i pos = new Vector3i(2, 4, 2);
			game.World.SetBlockRPC(pos, Game.Block(name));
			TileEntity tileEntity = game.World.GetTileEntity(pos);
			// A chest gets a LockedTileEntity and a campfire a TileEntityCampfire.
			Assert.IsType(name == "chest" ? typeof(LockedTileEntity) : typeof(TileEntityCampfire), tileEntity);
			BaseBlock block = blockAt(game.World, pos);
			Assert.True(game.World.ActivateBlock(pos, 0, player));
			// Activation records the activating player's entity id as the holder of the tile
			// entity's lock.
			Assert.Equal(player.entityId, game.gm.lockedTileEntities[tileEntity]);

			// The definition fetched earlier is reused: meta 1 gives light 15 and a particle
			// effect, and meta 0 removes both.
			game.World.SetBlockRPC(pos, Game.Block(name, 1));
			Assert.Equal(15, block.GetLightValue(game.World.GetBlock(pos)));
			Assert.True(game.gm.HasBlockParticleEffect(pos));
			game.World.SetBlockRPC(pos, Game.Block(name, 0));
			Assert.Equal(0, block.GetLightValue(game.World.GetBlock(pos)));
			Assert.False(game.gm.HasBlockParticleEffect(pos));

			game.World.DestroyBlock(pos, player.entityId);
			// Destroying the block removes its tile entity as well.
			Assert.Null(game.World.GetTileEntity(pos));
		}
	}

	[Fact]
	public void PowerBlocksReadTheirLevelAndTickWithWater() {
		using Game game = new Game();
		PowerLevelBlock wire = (PowerLevelBlock)BaseBlock.list[Game.Block("wire").type];
		PowerLevelBlock pump = (PowerLevelBlock)BaseBlock.list[Game.Block("pump").type];
		// The GameWorld overload reports meta 9 as level 9, while the IBlockAccess overload gives
		// 0 for it but 5 for meta 5. A pump value yields -1 through either overload.
		Assert.Equal(9, wire.GetPowerLevel((GameWorld)game.World, 0, 0, 0, Game.Block("wire", 9)));
		Assert.Equal(0, wire.GetPowerLevel((IBlockAccess)game.World, 0, 0, 0, Game.Block("wire", 9)));
		Assert.Equal(5, wire.GetPowerLevel((IBlockAccess)game.World, 0, 0, 0, Game.Block("wire", 5)));
		Assert.Equal(-1, wire.GetPowerLevel((GameWorld)game.World, 0, 0, 0, Game.Block("pump", 5)));
		Assert.Equal(-1, wire.GetPowerLevel((IBlockAccess)game.World, 0, 0, 0, Game.Block("pump", 5)));
		// The wire has tick rate 0 and the pump ticks every 40.
		Assert.Equal(0, wire.GetTickRate());
		Assert.Equal(40, pump.GetTickRate());
		Assert.False(wire.CanCross(Game.Block("wire"), BlockFace.Top));
	}

	[Fact]
	public void SettingABlockTellsItsNeighboursAndBringsItsTileEntity() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 4, 2);
		game.World.SetBlockRPC(new Vector3i(2, 5, 2), Game.Block("blueberryBush"));
		// Placing a bush under another turns the pair into a column, so the upper bush reports
		// meta 2.
		game.World.SetBlockRPC(pos, Game.Block("blueberryBush"));
		Assert.Equal(2, game.World.GetBlock(2, 5, 2).meta);
		// Replacing the lower bush with a door creates its LockedTileEntity and drops the upper
		// bush back to meta 1.
		game.World.SetBlockRPC(pos, Game.Block("door"));
		Assert.IsType<LockedTileEntity>(game.World.GetTileEntity(pos));
		Assert.Equal(1, game.World.GetBlock(2, 5, 2).meta);
		// Setting air removes the door's tile entity along with the block.
		game.World.SetBlockRPC(pos, BlockValue.Air);
		Assert.Null(game.World.GetTileEntity(pos));
	}
}
