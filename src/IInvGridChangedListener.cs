/// <summary>
/// Hears each stack an NGuiInvGrid slot gains or loses, by slot index.
/// </summary>
public interface IInvGridChangedListener {
	void OnInvGridItemAdded(NGuiInvGrid _invGrid, int _idx, InventoryField _itemStack);

	void OnInvGridItemRemoved(NGuiInvGrid _invGrid, int _idx, InventoryField _itemStack);
}
