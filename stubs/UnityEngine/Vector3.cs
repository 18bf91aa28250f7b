// Stand-in for the game engine's (Unity) Vector3.
namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

		public Vector3(float _x, float _y, float _z) {
			x = _x;
			y = _y;
			z = _z;
		}

		/// <summary>
		/// In this stub any index other than 0 or 1 gives z, while Unity throws for an index
		/// outside 0 to 2.
		/// </summary>
		public float this[int _index] {
			get { return _index == 0 ? x : _index == 1 ? y : z; }
			set {
				if (_index == 0) {
					x = value;
				} else if (_index == 1) {
					y = value;
				} else {
					z = value;
				}
			}
		}

		public float sqrMagnitude {
			get { return x * x + y * y + z * z; }
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) {
			return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
		}

		public static Vector3 operator -(Vector3 _a, Vector3 _b) {
			return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
		}

		public override string ToString() {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}
}
