/*
 * Tests the campfire tile entity: fuel settling and burning, the light meta and particle effect,
 * batch cooking, recipe choice with and without a utensil, and state round trips through write and
 * read. placeCampfire places the block as the local player and casts whatever tile entity that
 * position then holds, so it relies on placement creating a TileEntityCampfire. Game.Frames runs
 * 0.05 second frames, one world tick each, so 20 frames make a second.
 */
using System.IO;
using Xunit;

public class CampfireTests {
	private static TileEntityCampfire placeCampfire(Game _game, Vector3i _pos) {
		_game.World.PlaceBlock(_pos, Game.Block("campfire"), _game.World.GetLocalPlayer());
		return (TileEntityCampfire)_game.World.GetTileEntity(_pos);
	}

	[Fact]
	public void FuelSettlesInTheLastSlotAndBurnsWithTheLightOn() {
		using Game game = new Game();
		Vector3i pos = new Vector3i(2, 4, 2);
		TileEntityCampfire campfire = placeCampfire(game, pos);
		// Two sticks go into the first fuel slot. After 2 frames the counts read 0, 0, 1: one
		// stick is burning and the other has settled in the last slot.
		campfire.SetFuel(new[] { Game.Stack("stick", 2), default(InventoryField), default(InventoryField) });
		Game.Frames(2);
		Assert.Equal(15, game.World.GetBlock(pos).meta);
		Assert.True(game.gm.HasBlockParticleEffect(pos));
		Assert.Equal(new[] { 0, 0, 1 }, System.Array.ConvertAll(campfire.GetFuel(), f => f.count));
		// GetFuelInStorage reports 5, one stick of fuel value 5 still stored, while the burning
		// stick has 4 left at the current tick.
		Assert.Equal(4, campfire.GetFuelLeft(GameClock.Instance.WorldTicks));
		Assert.Equal(5, campfire.GetFuelInStorage());
		// Two sticks of fuel value 5 burn for 200 ticks; the light counts whole seconds of fuel.
		Game.Frames(170);
		// At 172 frames the light is still on; at 202 the fire is out, having passed the 200 ticks
		// of burn.
		Assert.Equal(15, game.World.GetBlock(pos).meta);
		Game.Frames(30);
		Assert.Equal(0, game.World.GetBlock(pos).meta);
		Assert.False(campfire.IsBurning);
		Assert.False(game.gm.HasBlockParticleEffect(pos));
	}

	[Fact]
	public void CooksBatchByBatchUntilTheInputRunsOut() {
		using Game game = new Game();
		TileEntityCampfire campfire = placeCampfire(game, new Vector3i(2, 4, 2));
		// Coal in the last fuel slot lets the fire burn while the recipe checks below run.
		campfire.SetFuel(new[] { default(InventoryField), default(InventoryField), Game.Stack("coal", 1) });
		// Meat and potato match stew with no utensil. Fitting the cooking pot makes that input
		// match nothing, while dirty water with the pot matches boiled water.
		campfire.SetInput(new[] { Game.Stack("meat", 1), Game.Stack("potato", 1), default(InventoryField), default(InventoryField) });
		Assert.Equal("stew", campfire.GetRecipeFromInputGrid().GetName());
		campfire.SetUtensil(Game.Stack("cookingPot", 1));
		Assert.Null(campfire.GetRecipeFromInputGrid());
		campfire.SetInput(new[] { Game.Stack("dirtyWater", 1), default(InventoryField), default(InventoryField), default(InventoryField) });
		Assert.Equal("boiledWater", campfire.GetRecipeFromInputGrid().GetName());

		campfire.SetUtensil(default(InventoryField));
		campfire.SetInput(new[] { default(InventoryField), Game.Stack("meat", 2), default(InventoryField), default(InventoryField) });
		// Cooking needs the current recipe set from the grid before Cook is called.
		campfire.SetCurrentRecipe(campfire.GetRecipeFromInputGrid());
		campfire.Cook();
		// Grilled meat takes 5 seconds, 100 ticks, a batch.
		Game.Frames(95);
		// At 95 frames the first 100-tick batch is unfinished; at 105 one meat is cooked, one
		// remains and cooking continues.
		Assert.Equal(0, campfire.GetOutput().count);
		Game.Frames(10);
		Assert.Equal(1, campfire.GetOutput().count);
		Assert.Equal(1, campfire.GetInput()[1].count);
		Assert.True(campfire.isCooking);
		Game.Frames(100);
		// After another 100 frames both batches are done, the input is empty and cooking has
		// stopped on its own.
		Assert.Equal(2, campfire.GetOutput().count);
		Assert.Equal("grilledMeat", ItemBase.list[campfire.GetOutput().itemValue.type].name);
		Assert.True(campfire.IsInputEmpty());
		Assert.False(campfire.isCooking);
	}

	[Fact]
	public void AClientTakesTheServersStateAndTheServerKeepsItsBurnState() {
		using Game game = new Game();
		TileEntityCampfire server = placeCampfire(game, new Vector3i(2, 4, 2));
		server.SetFuel(new[] { Game.Stack("stick", 3), default(InventoryField), default(InventoryField) });
		server.SetInput(new[] { Game.Stack("meat", 3), default(InventoryField), default(InventoryField), default(InventoryField) });
		server.SetCurrentRecipe(server.GetRecipeFromInputGrid());
		server.Cook();
		Game.Frames(10);
		MemoryStream stream = new MemoryStream();
		// The server's state is written after 10 frames of cooking, so the stream holds a burning
		// fuel item and a partly elapsed batch.
		server.write(new BinaryWriter(stream));

		// A fresh campfire tile entity with no chunk reads the stream and takes every field,
		// including cooking time, recipe, burning item and fuel left.
		TileEntityCampfire client = (TileEntityCampfire)TileEntity.Instantiate(TileEntityType.Campfire, null);
		stream.Position = 0;
		client.read(new BinaryReader(stream));
		Assert.Equal(server.GetFuel(), client.GetFuel());
		Assert.Equal(server.GetInput(), client.GetInput());
		Assert.Equal(server.GetUtensil(), client.GetUtensil());
		Assert.Equal(server.GetOutput(), client.GetOutput());
		Assert.True(client.isCooking);
		Assert.Equal(server.GetCookingTimeLeft(), client.GetCookingTimeLeft());
		Assert.Equal("grilledMeat", client.GetCurrentRecipe().GetName());
		Assert.Equal(server.GetBurningItemValue(), client.GetBurningItemValue());
		Assert.Equal(server.GetFuelLeft(0), client.GetFuelLeft(0));

		// A second campfire placed in this server's world reads the same stream. It takes the fuel
		// slots but keeps its own burn state: no fuel left and no burning item.
		TileEntityCampfire other = placeCampfire(game, new Vector3i(5, 4, 5));
		Game.Frames(1);
		stream.Position = 0;
		other.read(new BinaryReader(stream));
		Assert.Equal(server.GetFuel(), other.GetFuel());
		Assert.Equal(0, other.GetFuelLeft(0));
		Assert.Equal(ItemValue.None, other.GetBurningItemValue());
	}
}
