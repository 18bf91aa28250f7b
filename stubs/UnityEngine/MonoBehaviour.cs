// Stand-in for the game engine's (Unity) MonoBehaviour: a scripted component.
namespace UnityEngine {
	public class MonoBehaviour : Component {
		internal bool awoken;
	}
}
