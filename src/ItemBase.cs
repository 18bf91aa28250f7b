/// <summary>
/// A kind of item. The registry list holds one for each item type; the blocks are the items
/// of the types below BaseBlock.list's length.
/// </summary>
public class ItemBase {
	public static ItemBase[] list = new ItemBase[0];

	public string name;

	public int FuelValue;

	public int RepairAmount;

	public float RepairTime;

	public string[] RepairTools;

	public int MaxUseTimes;

	public int Weight;

	public static ItemValue GetItem(string _name) {
		int type = System.Array.FindIndex(list, i => i != null && i.name == _name);
		return type < 0 ? ItemValue.None : new ItemValue(type);
	}

	/// <summary>How many seconds one item burns.</summary>
	public static int GetFuelValue(ItemValue _itemValue) {
		return list[_itemValue.type].FuelValue;
	}
}
