// Stand-in for the game engine's (Unity) networking: an in-process wire that carries bytes
// from one NetworkPlayer to another and measures how long they took.
using System.Diagnostics;

namespace UnityEngine {
	public static class Network {
		/// <summary>Whether the end that is running now serves the game.</summary>
		public static bool isServer = true;

		/// <summary>The end that serves the game; clients connect to it.</summary>
		public static NetworkPlayer server;

		public static void Send(NetworkPlayer _from, NetworkPlayer _to, byte[] _data) {
			_to.inbox.Enqueue((_from, _data, Stopwatch.GetTimestamp()));
		}

		public static bool Receive(NetworkPlayer _at, out NetworkPlayer _from, out byte[] _data) {
			_from = null;
			_data = null;
			if (!_at.inbox.TryDequeue(out (NetworkPlayer from, byte[] data, long sent) message)) {
				return false;
			}
			_from = message.from;
			_data = message.data;
			int ms = (int)((Stopwatch.GetTimestamp() - message.sent) * 1000 / Stopwatch.Frequency);
			_from.ping = (_from.ping + ms) / 2;
			return true;
		}

		public static int GetAveragePing(NetworkPlayer _player) {
			return _player.ping;
		}
	}
}
