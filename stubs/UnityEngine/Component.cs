// Stand-in for the game engine's (Unity) Component: a part of a GameObject.
namespace UnityEngine {
	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// Calls the named method of this component if it has one, as the engine calls Awake,
		/// Update and the other messages.
		/// </summary>
		public void SendMessage(string _methodName) {
			System.Reflection.MethodInfo m = GetType().GetMethod(_methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			m?.Invoke(this, null);
		}
	}
}
