// Stand-in for the game engine's (Unity) Mathf.
namespace UnityEngine {
	public static class Mathf {
		public static float Min(float _a, float _b) {
			return System.Math.Min(_a, _b);
		}

		public static float Max(float _a, float _b) {
			return System.Math.Max(_a, _b);
		}
	}
}
