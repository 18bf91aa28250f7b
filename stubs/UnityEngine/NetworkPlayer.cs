// Stand-in for the game engine's (Unity) NetworkPlayer: one end of the wire, with the messages
// waiting for it.
using System.Collections.Concurrent;

namespace UnityEngine {
	public class NetworkPlayer {
		private static int nextId;

		public readonly int id = ++nextId;

		internal readonly ConcurrentQueue<(NetworkPlayer from, byte[] data, long sent)> inbox = new ConcurrentQueue<(NetworkPlayer, byte[], long)>();

		internal int ping;
	}
}
