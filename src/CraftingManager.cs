using System.Collections.Generic;

/// <summary>
/// All recipes of the game.
/// </summary>
public static class CraftingManager {
	private static readonly List<Recipe> recipes = new List<Recipe>();

	public static void AddRecipe(Recipe _recipe) {
		recipes.Add(_recipe);
	}

	public static void ClearAllRecipes() {
		recipes.Clear();
	}

	public static Recipe[] GetAllRecipes() {
		return recipes.ToArray();
	}

	public static List<Recipe> GetCraftingAreaRecipes(string _craftingArea) {
		return recipes.FindAll(r => r.craftingArea == _craftingArea);
	}

	/// <summary>
	/// The first recipe of the crafting grid that the grid holds, with its index among all.
	/// </summary>
	public static Recipe GetCraftableRecipe(CraftingGrid _grid, out int _index) {
		_index = recipes.FindIndex(r => r.craftingArea.Length == 0 && _grid.CanCraft(r));
		return _index < 0 ? null : recipes[_index];
	}

	public static Recipe GetFirstScrapableRecipe(ItemValue _itemValue) {
		return recipes.Find(r => r.scrapable && r.itemValue.type == _itemValue.type);
	}
}
