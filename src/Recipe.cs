using System.Collections.Generic;
using System.IO;

/// <summary>
/// What to put where to make an item. The ingredients are keyed by their place in the grid,
/// with (0, 0) in the middle.
/// </summary>
public class Recipe {
	public Dictionary<Vector2i, InventoryField> ingredients = new Dictionary<Vector2i, InventoryField>();

	public ItemValue itemValue;

	public int count = 1;

	public float craftingTime;

	/// <summary>Where it is made: empty for the player's crafting grid.</summary>
	public string craftingArea = string.Empty;

	public ItemValue craftingTool;

	public bool scrapable;

	public bool wildcardForgeCategory;

	/// <summary>How many items of each type one batch takes.</summary>
	private readonly Dictionary<int, int> totals = new Dictionary<int, int>();

	public void AddIngredient(Vector2i _gridPos, ItemValue _itemValue, int _count) {
		ingredients[_gridPos] = new InventoryField(_itemValue, _count);
		Init();
	}

	/// <summary>
	/// Counts what one batch takes of each item.
	/// </summary>
	public void Init() {
		totals.Clear();
		foreach (InventoryField ingredient in ingredients.Values) {
			totals.TryGetValue(ingredient.itemValue.type, out int total);
			totals[ingredient.itemValue.type] = total + ingredient.count;
		}
	}

	/// <summary>
	/// Takes the ingredients of as many batches as the stacks hold, whatever their slots, up to
	/// _max, and returns how many batches were taken.
	/// </summary>
	public int RemoveRecipeFromItemStack(InventoryField[] _stacks, int _max) {
		int times = _max;
		foreach (KeyValuePair<int, int> total in totals) {
			int have = 0;
			foreach (InventoryField stack in _stacks) {
				if (!stack.IsEmpty() && stack.itemValue.type == total.Key) {
					have += stack.count;
				}
			}
			times = System.Math.Min(times, have / total.Value);
		}
		foreach (KeyValuePair<int, int> total in totals) {
			int left = total.Value * times;
			for (int i = 0; i < _stacks.Length && left > 0; i++) {
				if (!_stacks[i].IsEmpty() && _stacks[i].itemValue.type == total.Key) {
					int take = System.Math.Min(left, _stacks[i].count);
					_stacks[i].count -= take;
					left -= take;
					if (_stacks[i].count == 0) {
						_stacks[i].SetEmpty();
					}
				}
			}
		}
		return times;
	}

	public string GetName() {
		return ItemBase.list[itemValue.type].name;
	}

	public string GetIcon() {
		return GetName();
	}

	public void Read(BinaryReader _br) {
		itemValue.rawData = _br.ReadUInt32();
		count = _br.ReadInt32();
		craftingTime = _br.ReadSingle();
		craftingArea = _br.ReadString();
		craftingTool.rawData = _br.ReadUInt32();
		scrapable = _br.ReadBoolean();
		wildcardForgeCategory = _br.ReadBoolean();
		ingredients.Clear();
		for (int i = _br.ReadInt32(); i > 0; i--) {
			Vector2i pos = new Vector2i(_br.ReadInt32(), _br.ReadInt32());
			InventoryField ingredient = new InventoryField();
			ingredient.Read(_br);
			ingredients[pos] = ingredient;
		}
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(itemValue.rawData);
		_bw.Write(count);
		_bw.Write(craftingTime);
		_bw.Write(craftingArea);
		_bw.Write(craftingTool.rawData);
		_bw.Write(scrapable);
		_bw.Write(wildcardForgeCategory);
		_bw.Write(ingredients.Count);
		foreach (KeyValuePair<Vector2i, InventoryField> ingredient in ingredients) {
			_bw.Write(ingredient.Key.x);
			_bw.Write(ingredient.Key.y);
			ingredient.Value.Write(_bw);
		}
	}
}
