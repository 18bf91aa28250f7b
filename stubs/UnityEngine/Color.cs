// Stand-in for the game engine's (Unity) Color.
namespace UnityEngine {
	public struct Color {
		public float r;
		public float g;
		public float b;

		public static readonly Color white = new Color { r = 1f, g = 1f, b = 1f };
		public static readonly Color cyan = new Color { g = 1f, b = 1f };
	}
}
