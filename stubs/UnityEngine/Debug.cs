// Stand-in for the game engine's (Unity) Debug log.
namespace UnityEngine {
	public static class Debug {
		public static void LogWarning(object _message) {
			System.Console.WriteLine("WRN " + _message);
		}
	}
}
