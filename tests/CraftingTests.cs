/*
 * Drives the crafting window NGuiInvGridCrafting.Instance the way a player would: items are
 * dropped into a 5 by 5 grid addressed through GridPosToIdx with coordinates such as (0,-1) and
 * (0,0), the craft button's handler starts work, and Game.Frames advances time at 20 frames a
 * second. Assertions read the preview labels, the crafted-item grid, the bag and the belt. Tests
 * that change the process-wide CraftTimer stat put it back to 1 in a finally block.
 */
using Xunit;

public class CraftingTests {
	/// <summary>
	/// Reads the static Instance on each access rather than caching it, so each test reaches the
	/// window current at that moment.
	/// </summary>
	private static NGuiInvGridCrafting window {
		get { return NGuiInvGridCrafting.Instance; }
	}

	private static string label(UnityEngine.Transform _label) {
		return _label.GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Sets the stack's usetimes before dropping, which is how the repair tests give an item wear,
	/// and fails the test if the window refuses the drop.
	/// </summary>
	private static void drop(int _x, int _y, string _item, int _count, int _usetimes = 0) {
		InventoryField stack = Game.Stack(_item, _count);
		stack.itemValue.usetimes = _usetimes;
		Assert.True(window.DropItem(CraftingGrid.GridPosToIdx(_x, _y, 5, 5), stack));
	}

	private static void clickCraft() {
		window.btnCraft.GetComponent<NGuiButtonOnClickHandler>().OnClick();
	}

	private static void fill(NGuiInvGrid _grid, string _item) {
		for (int i = 0; i < _grid.items.Length; i++) {
			_grid.items[i] = Game.Stack(_item, InventoryField.MaxStackSize);
		}
	}

	[Fact]
	public void CraftsAGridRecipeBatchByBatchUntilTheIngredientsRunOut() {
		using Game game = new Game();
		// Coal directly above a stick is the torch shape. Three of each give 3 batches of 2
		// torches, shown as count 6, and 3 batches of 4 seconds, shown as 0:12.
		drop(0, -1, "coal", 3);
		drop(0, 0, "stick", 3);
		Assert.Equal("torch", window.sprPreview.GetComponent<UISprite>().spriteName);
		Assert.Equal("Torch", label(window.lblOutput));
		Assert.Equal("6", label(window.lblCountValue));
		Assert.Equal("0:12", label(window.lblTimeValue));
		clickCraft();
		// A torch batch takes 4 seconds, 80 frames.
		Game.Frames(75);
		Assert.True(window.uiInvGridCraftedItem.IsItemStackEmpty());
		Game.Frames(10);
		Assert.Equal(Game.Stack("torch", 2), window.uiInvGridCraftedItem.GetItemStack()[0]);
		Assert.Equal(2, window.GetItemStack()[CraftingGrid.GridPosToIdx(0, 0, 5, 5)].count);

		// Taking the output clears the recipe chosen in the list.
		NGuiListCraftableItems list = window.RecipeList.GetComponent<NGuiListCraftableItems>();
		// Selecting a recipe and then taking the output clears the list's selection.
		list.SelectRecipe(0);
		Assert.Equal(Game.Stack("torch", 2), window.uiInvGridCraftedItem.TakeItem(0));
		Assert.Null(list.selectedRecipe);

		// 170 frames cover the two remaining batches, giving a new stack of 4 torches and leaving
		// the grid empty with no recipe to craft.
		Game.Frames(170);
		Assert.Equal(Game.Stack("torch", 4), window.uiInvGridCraftedItem.GetItemStack()[0]);
		Assert.True(window.IsItemStackEmpty());
		Assert.Null(window.GetCraftableRecipe());
	}

	[Fact]
	public void ChoosingNoRecipeWhileCraftingMovesTheOutputToTheBagAndStops() {
		using Game game = new Game();
		// One batch completes by frame 85. Choosing no recipe then moves its 2 torches into bag
		// slot 0 and stops crafting, so the stick added afterwards makes nothing.
		drop(0, -1, "coal", 2);
		drop(0, 0, "stick", 2);
		clickCraft();
		Game.Frames(85);
		window.SetSelectedRecipe(null);
		Assert.True(window.uiInvGridCraftedItem.IsItemStackEmpty());
		Assert.Equal(Game.Stack("torch", 2), window.uiBag.items[0]);
		drop(0, 0, "stick", 1);
		Game.Frames(85);
		Assert.True(window.uiInvGridCraftedItem.IsItemStackEmpty());
	}

	[Fact]
	public void CraftTimerScalesTheTime() {
		using Game game = new Game();
		try {
			// CraftTimer 2 halves the time: the smelt shown as 0:08 at the default reads 0:04
			// here, and the three torch batches read 0:06 instead of 0:12.
			GameStats.SetInt(EnumGameStats.CraftTimer, 2);
			drop(0, 0, "scrapIron", 2);
			drop(1, 0, "ground", 1);
			Assert.Equal("0:04", label(window.lblTimeValue));
			clickCraft();
			Game.Frames(75);
			Assert.True(window.uiInvGridCraftedItem.IsItemStackEmpty());
			Game.Frames(10);
			// All 8 ingots are done by frame 85, 4.25 seconds, inside the halved time.
			Assert.Equal(Game.Stack("ironIngot", 8), window.uiInvGridCraftedItem.TakeItem(0));
			drop(0, -1, "coal", 3);
			drop(0, 0, "stick", 3);
			Assert.Equal("0:06", label(window.lblTimeValue));
			GameStats.SetInt(EnumGameStats.CraftTimer, 0);
			// The extra sticks stack onto the 3 already there. With CraftTimer 0 the time reads
			// 0:00, and one frame finishes all 6 torches.
			drop(0, 0, "stick", 3);
			Assert.Equal("0:00", label(window.lblTimeValue));
			clickCraft();
			Game.Frames(1);
			Assert.Equal(Game.Stack("torch", 6), window.uiInvGridCraftedItem.GetItemStack()[0]);
		} finally {
			GameStats.SetInt(EnumGameStats.CraftTimer, 1);
		}
	}

	[Fact]
	public void RepairsAWornItemWithItsParts() {
		using Game game = new Game();
		// Trace with an axe worn to 70: each part removes 30 uses over 2 seconds, so 2 parts leave
		// 10 in 0:04, and a third part brings the axe to 0 in 0:06.
		drop(0, 0, "axe", 1, 70);
		drop(1, 0, "ironParts", 2);
		Assert.Equal("0:04", label(window.lblTimeValue));
		Assert.Equal(10, window.GetCraftableRecipe().itemValue.usetimes);
		drop(1, 0, "ironParts", 1);
		Assert.Equal("0:06", label(window.lblTimeValue));
		clickCraft();
		// 125 frames are 6.25 seconds, past the 6-second repair.
		Game.Frames(125);
		InventoryField axe = window.uiInvGridCraftedItem.GetItemStack()[0];
		Assert.Equal(ItemBase.GetItem("axe").type, axe.itemValue.type);
		Assert.Equal(0, axe.itemValue.usetimes);
		Assert.True(window.IsItemStackEmpty());

		// A slightly worn item takes only the parts it needs.
		window.uiInvGridCraftedItem.TakeItem(0);
		// An axe worn only to 10 needs one part, so the time shows 0:02 and 2 of the 3 parts stay
		// in the grid.
		drop(0, 0, "axe", 1, 10);
		drop(1, 0, "ironParts", 3);
		Assert.Equal("0:02", label(window.lblTimeValue));
		clickCraft();
		Game.Frames(45);
		Assert.Equal(0, window.uiInvGridCraftedItem.GetItemStack()[0].itemValue.usetimes);
		Assert.Equal(Game.Stack("ironParts", 2), window.GetItemStack()[CraftingGrid.GridPosToIdx(1, 0, 5, 5)]);
	}

	[Fact]
	public void SmeltsWeightedItemsAndBlocksWithMassIntoTheBaseItemByWeight() {
		using Game game = new Game();
		drop(0, 0, "scrapIron", 2);
		drop(1, 0, "ground", 1);
		// 2 scrap of weight 3 and a block of mass 10 make (6 + 10) / 2 ingots of weight 2, a
		// second each.
		Assert.Equal("8", label(window.lblCountValue));
		Assert.Equal("0:08", label(window.lblTimeValue));
		clickCraft();
		// 165 frames are 8.25 seconds, just past the 0:08 smelt.
		Game.Frames(165);
		Assert.Equal(Game.Stack("ironIngot", 8), window.uiInvGridCraftedItem.GetItemStack()[0]);
		Assert.True(window.IsItemStackEmpty());
	}

	[Fact]
	public void BreaksAnItemPutIntoTheOutputIntoItsScrapRecipe() {
		using Game game = new Game();
		// Dropping a torch stack into the output slot and then taking it back gives the same stack
		// and leaves the grid empty.
		Assert.True(window.uiInvGridCraftedItem.DropItem(0, Game.Stack("torch", 2)));
		// Taking the stack back out gives it to the player and empties the grid.
		Assert.Equal(Game.Stack("torch", 2), window.uiInvGridCraftedItem.TakeItem(0));
		Assert.True(window.IsItemStackEmpty());
		Assert.True(window.uiInvGridCraftedItem.DropItem(0, Game.Stack("torch", 2)));
		// Left in place, the torches are split into their recipe: 2 sticks at (0,0) and 2 coal at
		// (0,-1). Grid slot 0 then refuses a coal drop.
		Assert.Equal(Game.Stack("stick", 2), window.GetItemStack()[CraftingGrid.GridPosToIdx(0, 0, 5, 5)]);
		Assert.Equal(Game.Stack("coal", 2), window.GetItemStack()[CraftingGrid.GridPosToIdx(0, -1, 5, 5)]);
		Assert.False(window.DropItem(0, Game.Stack("coal", 1)));
		// Taking from the grid empties the output, which then holds nothing of the player's.
		window.TakeItem(CraftingGrid.GridPosToIdx(0, 0, 5, 5));
		Assert.True(window.uiInvGridCraftedItem.IsItemStackEmpty());
		// A drop adds onto the same item while it fits, and nothing else goes onto a stack.
		Assert.True(window.DropItem(0, Game.Stack("coal", 1)));
		Assert.True(window.DropItem(0, Game.Stack("coal", 63)));
		Assert.False(window.DropItem(0, Game.Stack("coal", 1)));
		Assert.False(window.DropItem(0, Game.Stack("stick", 1)));
		Assert.Equal(Game.Stack("coal", 64), window.GetItemStack()[0]);
	}

	[Fact]
	public void ItemsTheRecipeDoesNotUseGoToTheBagThenTheBeltThenTheGround() {
		using Game game = new Game();
		// The bag and belt are full of coal except belt slot 3, which has room for 2 potatoes.
		fill(window.uiBag, "coal");
		fill(window.uiQuickAccess, "coal");
		window.uiQuickAccess.items[3] = Game.Stack("potato", 62);
		// The potatoes are not part of the torch recipe, so when crafting runs, 2 of the 5 fill
		// belt slot 3 and the other 3 drop as an item entity.
		drop(2, 2, "potato", 5);
		drop(0, -1, "coal", 1);
		drop(0, 0, "stick", 1);
		clickCraft();
		Game.Frames(85);
		Assert.Equal(Game.Stack("torch", 2), window.uiInvGridCraftedItem.GetItemStack()[0]);
		Assert.Equal(64, window.uiQuickAccess.items[3].count);
		Assert.True(window.IsItemStackEmpty());
		Assert.Contains(game.World.Entities.Values, e => e is EntityItem item && item.itemStack.Equals(Game.Stack("potato", 3)));
	}

	[Fact]
	public void ARecipeMatchesOnlyWithEachIngredientInItsSlot() {
		using Game game = new Game();
		// A 25-slot array backs the 5 by 5 grid. Coal diagonal to the stick matches nothing;
		// adding coal at (0,-1), directly above the stick, makes the lookup return torch.
		InventoryField[] items = new InventoryField[25];
		items[CraftingGrid.GridPosToIdx(0, 0, 5, 5)] = Game.Stack("stick", 1);
		items[CraftingGrid.GridPosToIdx(1, -1, 5, 5)] = Game.Stack("coal", 1);
		int index;
		Assert.Null(CraftingManager.GetCraftableRecipe(new CraftingGrid(items, 5, 5), out index));
		items[CraftingGrid.GridPosToIdx(0, -1, 5, 5)] = Game.Stack("coal", 1);
		Assert.Equal("torch", CraftingManager.GetCraftableRecipe(new CraftingGrid(items, 5, 5), out index).GetName());
	}
}
