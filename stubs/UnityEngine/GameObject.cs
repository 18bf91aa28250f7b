// Stand-in for the game engine's (Unity) GameObject: a named holder of components.
using System.Collections.Generic;

namespace UnityEngine {
	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public string name;

		public bool activeSelf { get; private set; } = true;

		public Transform transform { get; }

		public GameObject(string _name) {
			name = _name;
			transform = AddComponent<Transform>();
		}

		/// <summary>
		/// Adds the component; on an active object it gets Awake and OnEnable at once, as in the
		/// engine.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (activeSelf && c is MonoBehaviour mb) {
				mb.awoken = true;
				mb.SendMessage("Awake");
				mb.SendMessage("OnEnable");
			}
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t && c) {
					return t;
				}
			}
			return default(T);
		}

		public void SetActive(bool _value) {
			if (_value == activeSelf) {
				return;
			}
			activeSelf = _value;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour mb) {
					if (_value && !mb.awoken) {
						mb.awoken = true;
						mb.SendMessage("Awake");
					}
					mb.SendMessage(_value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}
}
