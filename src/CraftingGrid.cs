using System.Collections.Generic;

/// <summary>
/// The crafting grid's rules, worked on the array it is given. Slot i stands at the grid
/// position (x, y), counted from the middle slot.
/// </summary>
public class CraftingGrid {
	private readonly InventoryField[] items;

	private readonly int col;

	private readonly int row;

	public CraftingGrid(InventoryField[] _items, int _col, int _row) {
		items = _items;
		col = _col;
		row = _row;
	}

	public static int GridPosToIdx(int _x, int _y, int _col, int _row) {
		return (_y + _row / 2) * _col + _x + _col / 2;
	}

	public Vector2i IdxToGridPos(int _idx) {
		return new Vector2i(_idx % col - col / 2, _idx / col - row / 2);
	}

	/// <summary>
	/// Whether each ingredient's slot holds at least as many of its item.
	/// </summary>
	public bool CanCraft(Recipe _recipe) {
		foreach (KeyValuePair<Vector2i, InventoryField> ingredient in _recipe.ingredients) {
			InventoryField stack = items[GridPosToIdx(ingredient.Key.x, ingredient.Key.y, col, row)];
			if (stack.IsEmpty() || stack.itemValue.type != ingredient.Value.itemValue.type || stack.count < ingredient.Value.count) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the ingredients of the given number of batches from their slots.
	/// </summary>
	public void Remove(Recipe _recipe, int _times) {
		foreach (KeyValuePair<Vector2i, InventoryField> ingredient in _recipe.ingredients) {
			int idx = GridPosToIdx(ingredient.Key.x, ingredient.Key.y, col, row);
			items[idx].count -= ingredient.Value.count * _times;
			if (items[idx].count <= 0) {
				items[idx].SetEmpty();
			}
		}
	}

	/// <summary>
	/// Puts the ingredients of the given number of batches into their slots, where each slot is
	/// empty or holds the same item.
	/// </summary>
	public void Add(Recipe _recipe, int _times) {
		foreach (KeyValuePair<Vector2i, InventoryField> ingredient in _recipe.ingredients) {
			int idx = GridPosToIdx(ingredient.Key.x, ingredient.Key.y, col, row);
			if (items[idx].IsEmpty()) {
				items[idx] = new InventoryField(ingredient.Value.itemValue, ingredient.Value.count * _times);
			} else if (items[idx].itemValue.type == ingredient.Value.itemValue.type) {
				items[idx].count += ingredient.Value.count * _times;
			}
		}
	}
}
