// Stand-in for the game engine's (Unity) Bounds: an axis-aligned box.
namespace UnityEngine {
	public struct Bounds {
		public Vector3 min;
		public Vector3 max;

		public bool Intersects(Bounds _other) {
			return min.x <= _other.max.x && max.x >= _other.min.x && min.y <= _other.max.y && max.y >= _other.min.y && min.z <= _other.max.z && max.z >= _other.min.z;
		}
	}
}
