using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of item slots, col by row, shown with a sprite for each slot's item and one for its
/// background. A player's drop into a slot or take from it reaches OnItemAdded or OnItemRemoved,
/// and the change listeners.
/// </summary>
public class NGuiInvGrid : MonoBehaviour {
	public int col;

	public int row;

	public InventoryField[] items;

	private UISprite[] slotIcons;

	private UISprite[] slotBackgrounds;

	private readonly List<IInvGridChangedListener> listeners = new List<IInvGridChangedListener>();

	protected void Awake() {
		createSlots();
	}

	protected virtual void createSlots() {
		items = new InventoryField[col * row];
		slotIcons = new UISprite[items.Length];
		slotBackgrounds = new UISprite[items.Length];
		for (int i = 0; i < items.Length; i++) {
			slotBackgrounds[i] = new GameObject("Background " + i).AddComponent<UISprite>();
			slotBackgrounds[i].transform.parent = transform;
			slotIcons[i] = new GameObject("Slot " + i).AddComponent<UISprite>();
			slotIcons[i].transform.parent = transform;
		}
	}

	public void AddChangeListener(IInvGridChangedListener _listener) {
		listeners.Add(_listener);
	}

	public InventoryField[] GetItemStack() {
		return items;
	}

	public virtual void SetContent(InventoryField[] _items) {
		items = _items;
		UpdateContent();
	}

	/// <summary>
	/// Shows each slot's item.
	/// </summary>
	public void UpdateContent() {
		for (int i = 0; i < items.Length; i++) {
			slotIcons[i].spriteName = items[i].IsEmpty() ? null : ItemBase.list[items[i].itemValue.type].name;
		}
	}

	public void SetItemInSlot(int _idx, InventoryField _itemStack) {
		items[_idx] = _itemStack;
		UpdateContent();
	}

	public virtual void ClearItemStack() {
		for (int i = 0; i < items.Length; i++) {
			items[i] = default(InventoryField);
		}
		UpdateContent();
	}

	public bool IsItemStackEmpty() {
		foreach (InventoryField itemStack in items) {
			if (!itemStack.IsEmpty()) {
				return false;
			}
		}
		return true;
	}

	public void EnableBackground(int _idx, bool _enable) {
		slotBackgrounds[_idx].gameObject.SetActive(_enable);
	}

	/// <summary>
	/// Shows the expected item faintly in the slot's background.
	/// </summary>
	public void EnableBackgroundPreview(int _idx, bool _enable, ItemValue _itemValue) {
		slotBackgrounds[_idx].spriteName = _enable && _itemValue.type != 0 ? ItemBase.list[_itemValue.type].name : null;
	}

	public virtual bool IsDropEnabled() {
		return true;
	}

	/// <summary>
	/// The player drops a stack into a slot, empty or holding the same item with room for it all;
	/// returns whether the grid took it.
	/// </summary>
	public bool DropItem(int _idx, InventoryField _itemStack) {
		InventoryField inSlot = items[_idx];
		if (!IsDropEnabled() || !inSlot.IsEmpty() && (!inSlot.itemValue.Equals(_itemStack.itemValue) || !inSlot.CanStack(_itemStack.count))) {
			return false;
		}
		OnItemAdded(_idx, _itemStack);
		return true;
	}

	/// <summary>
	/// The player takes the stack out of a slot.
	/// </summary>
	public InventoryField TakeItem(int _idx) {
		InventoryField itemStack = items[_idx];
		OnItemRemoved(_idx);
		return itemStack;
	}

	/// <summary>
	/// The stack goes into the slot, onto the stack there, and the listeners hear of it.
	/// </summary>
	public virtual void OnItemAdded(int _idx, InventoryField _itemStack) {
		SetItemInSlot(_idx, new InventoryField(_itemStack.itemValue, _itemStack.count + (items[_idx].IsEmpty() ? 0 : items[_idx].count)));
		foreach (IInvGridChangedListener listener in listeners) {
			listener.OnInvGridItemAdded(this, _idx, _itemStack);
		}
	}

	/// <summary>
	/// The stack leaves the slot, and the listeners hear of it.
	/// </summary>
	public virtual void OnItemRemoved(int _idx) {
		InventoryField itemStack = items[_idx];
		SetItemInSlot(_idx, default(InventoryField));
		foreach (IInvGridChangedListener listener in listeners) {
			listener.OnInvGridItemRemoved(this, _idx, itemStack);
		}
	}

	/// <summary>
	/// Moves the stack onto stacks of its item, then into empty slots, of the bag and then the belt
	/// (or of the given arrays in their place) without showing it, each slot holding at most a
	/// full stack; what does not fit stays in the stack. Returns whether anything moved.
	/// </summary>
	public static bool TransferItemStackToBagAndBeltNoUpdate(NGuiInvGrid _bag, NGuiInvGrid _belt, ref InventoryField _itemStack, InventoryField[] _bagItems, InventoryField[] _beltItems) {
		int before = _itemStack.count;
		foreach (bool ontoStacks in new[] { true, false }) {
			foreach (InventoryField[] slots in new[] { _bagItems ?? _bag.items, _beltItems ?? _belt.items }) {
				for (int i = 0; i < slots.Length && _itemStack.count > 0; i++) {
					bool empty = slots[i].IsEmpty();
					if (ontoStacks ? !empty && slots[i].itemValue.Equals(_itemStack.itemValue) : empty) {
						int there = empty ? 0 : slots[i].count;
						int moved = System.Math.Min(_itemStack.count, InventoryField.MaxStackSize - there);
						slots[i] = new InventoryField(_itemStack.itemValue, there + moved);
						_itemStack.count -= moved;
					}
				}
			}
		}
		if (_itemStack.count == 0) {
			_itemStack.SetEmpty();
		}
		return _itemStack.count < before;
	}
}
