// Stand-in for the engine's immediate-mode GUI drawing: keeps what was drawn.
using System.Collections.Generic;
using UnityEngine;

public static class GUIUtils {
	public static readonly List<(Rect rect, Color color)> drawn = new List<(Rect, Color)>();

	public static void DrawRect(Rect _rect, Color _color) {
		drawn.Add((_rect, _color));
	}
}
