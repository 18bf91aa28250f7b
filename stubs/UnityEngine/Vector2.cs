// Stand-in for the game engine's (Unity) Vector2.
namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public static readonly Vector2 zero = new Vector2();
	}
}
