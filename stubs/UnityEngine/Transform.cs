// Stand-in for the game engine's (Unity) Transform: a place in the object tree and a position.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();

		private Transform parentTransform;

		public Vector3 position;

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform Find(string _name) {
			return children.Find(c => c.gameObject.name == _name);
		}
	}
}
