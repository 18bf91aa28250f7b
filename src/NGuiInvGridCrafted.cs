/// <summary>
/// The crafting window's output slot; it knows whether the player put its stack there.
/// </summary>
public class NGuiInvGridCrafted : NGuiInvGrid {
	private bool placedByUser;

	/// <summary>
	/// Whether the slot holds a stack that the player put there; an empty slot holds none.
	/// </summary>
	public bool IsItemPlacedByUser() {
		return placedByUser && !IsItemStackEmpty();
	}

	/// <summary>
	/// Shows crafted items; with _bCrafted the stack no longer counts as the player's.
	/// </summary>
	public void SetContent(InventoryField[] _items, bool _bCrafted) {
		placedByUser &= !_bCrafted;
		SetContent(_items);
	}

	public override void OnItemAdded(int _idx, InventoryField _itemStack) {
		placedByUser = true;
		base.OnItemAdded(_idx, _itemStack);
	}

	public override void OnItemRemoved(int _idx) {
		base.OnItemRemoved(_idx);
		placedByUser = false;
	}

	public override void ClearItemStack() {
		placedByUser = false;
		base.ClearItemStack();
	}
}
