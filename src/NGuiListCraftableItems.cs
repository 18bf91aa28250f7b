using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of recipes beside the crafting grid. Choosing one makes it the grid's recipe, and
/// pointing at one outlines it in the grid.
/// </summary>
public class NGuiListCraftableItems : MonoBehaviour {
	public Transform InvGridBag;

	public Transform InvGridQuickAccess;

	public readonly List<Recipe> recipes = new List<Recipe>();

	public Recipe selectedRecipe;

	public void AddRecipe(Recipe _recipe) {
		if (!recipes.Contains(_recipe)) {
			recipes.Add(_recipe);
		}
	}

	public void UnSelectAll() {
		selectedRecipe = null;
	}

	/// <summary>The player chooses the recipe at the given place of the list.</summary>
	public void SelectRecipe(int _idx) {
		selectedRecipe = recipes[_idx];
		NGuiInvGridCrafting.Instance.SetSelectedRecipe(selectedRecipe);
	}

	/// <summary>The player points at the recipe at the given place of the list.</summary>
	public void HoverRecipe(int _idx) {
		NGuiInvGridCrafting.Instance.OutlineRecipe(recipes[_idx]);
	}
}
