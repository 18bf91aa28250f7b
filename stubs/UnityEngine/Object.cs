// Stand-in for the game engine's (Unity) base object: the live objects, Destroy and
// FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		private static readonly List<Object> live = new List<Object>();

		private bool destroyed;

		protected Object() {
			live.Add(this);
		}

		public static implicit operator bool(Object _o) {
			return _o != null && !_o.destroyed;
		}

		/// <summary>
		/// This stub destroys the object at once, while Unity delays destruction until after the
		/// current frame's update.
		/// </summary>
		public static void Destroy(Object _o) {
			if (!_o) {
				return;
			}
			_o.destroyed = true;
			live.Remove(_o);
			if (_o is GameObject go) {
				foreach (Component c in go.components.ToArray()) {
					Destroy(c);
				}
				foreach (Transform child in go.transform.children.ToArray()) {
					Destroy(child.gameObject);
				}
			} else if (_o is MonoBehaviour mb) {
				mb.SendMessage("OnDestroy");
			}
		}

		public static Object FindObjectOfType(Type _type) {
			return live.Find(_type.IsInstanceOfType);
		}

		public static Object[] FindObjectsOfType(Type _type) {
			return live.FindAll(_type.IsInstanceOfType).ToArray();
		}
	}
}
