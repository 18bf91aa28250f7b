using UnityEngine;

/// <summary>
/// A component of which the game has one, found through Instance once it is awake.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {
	public static T Instance;

	protected void Awake() {
		Instance = (T)this;
	}
}
