// Stand-in for the game engine's (Unity) Time: the host's frame loop sets the frame's length.
namespace UnityEngine {
	public static class Time {
		public static float deltaTime;
	}
}
