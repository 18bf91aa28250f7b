using System.Collections.Generic;

/// <summary>
/// A list in the order items were added, with a set beside it for fast lookups.
/// </summary>
public class HashSetList<T> {
	public readonly List<T> list = new List<T>();

	public readonly HashSet<T> hashSet = new HashSet<T>();

	public void Add(T _item) {
		list.Add(_item);
		hashSet.Add(_item);
	}

	public void Remove(T _item) {
		list.Remove(_item);
		hashSet.Remove(_item);
	}

	public void Clear() {
		list.Clear();
		hashSet.Clear();
	}
}
