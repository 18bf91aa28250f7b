/// <summary>
/// The crafting window's output slot; it knows whether the player put its stack there.
/// </summary>
public class NGuiInvGridCrafted : NGuiInvGrid {
	private bool placedByUser;

	/// <summary>
	/// Whether the slot holds a stack that the player put there, also while the listeners hear of
	/// its take.
	/// </summary>
	public bool IsItemPlacedByUser() {
		return placedByUser;
	}

	/// <summary>
	/// Shows crafted items; with _bCrafted the stack no longer counts as the player's.
	/// </summary>
	public void SetContent(InventoryField[] _items, bool _bCrafted) {
		placedByUser &= !_bCrafted;
		SetContent(_items);
	}

	/// <summary>
	/// Shows the given stacks; an emptied slot no longer holds the player's stack.
	/// </summary>
	public override void SetContent(InventoryField[] _items) {
		base.SetContent(_items);
		placedByUser &= !IsItemStackEmpty();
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
