using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary whose keys can be marked while it is walked and removed afterwards.
/// </summary>
public class MarkedDictionary<TKey, TValue> : Dictionary<TKey, TValue> {
	private readonly List<TKey> marked = new List<TKey>();

	public void MarkToRemove(TKey _key) {
		marked.Add(_key);
	}

	/// <summary>
	/// Hands each marked key to the remover, which takes it out.
	/// </summary>
	public void RemoveAllMarked(Action<TKey> _remover) {
		foreach (TKey key in marked) {
			_remover(key);
		}
		marked.Clear();
	}
}
