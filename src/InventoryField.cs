/*
 * A stack held by value: an ItemValue and a count. On the wire it is the item's raw 32 bits, then
 * the count as a 16-bit short.
 */
using System.IO;

/// <summary>
/// A stack of items in a slot.
/// </summary>
public struct InventoryField {
	public const int MaxStackSize = 64;

	public static readonly InventoryField EmptyInventoryField = new InventoryField();

	public ItemValue itemValue;

	public int count;

	public InventoryField(ItemValue _itemValue, int _count) {
		itemValue = _itemValue;
		count = _count;
	}

	public bool IsEmpty() {
		// A stack is empty when its count is zero or below or its type is 0, so a default stack is
		// empty.
		return count <= 0 || itemValue.type == 0;
	}

	public void SetEmpty() {
		itemValue = ItemValue.None;
		count = 0;
	}

	public bool CanStack(int _count) {
		// Only the total is checked against 64: 60 plus 4 fits, 60 plus 5 does not.
		return count + _count <= MaxStackSize;
	}

	/// <summary>A copy of the array.</summary>
	public static InventoryField[] SimpleItemArray(InventoryField[] _items) {
		return (InventoryField[])_items.Clone();
	}

	public void Read(BinaryReader _br) {
		itemValue.rawData = _br.ReadUInt32();
		count = _br.ReadInt16();
	}

	public void Write(BinaryWriter _bw) {
		_bw.Write(itemValue.rawData);
		_bw.Write((short)count);
	}
}
