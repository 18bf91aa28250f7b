using System.Collections.Generic;
using System.Threading;

/// <summary>
/// The game's own threads by name, from their creation until they say they have ended.
/// </summary>
public static class ThreadMaster {
	public static readonly Dictionary<string, Thread> Threads = new Dictionary<string, Thread>();

	public static Thread Create(string _name, ThreadStart _start) {
		Thread thread = new Thread(_start) { Name = _name, IsBackground = true };
		lock (Threads) {
			Threads[_name] = thread;
		}
		return thread;
	}

	/// <summary>
	/// An ending thread takes itself out; a newer thread of the same name stays.
	/// </summary>
	public static void Remove(string _name) {
		lock (Threads) {
			Thread thread;
			if (Threads.TryGetValue(_name, out thread) && thread == Thread.CurrentThread) {
				Threads.Remove(_name);
			}
		}
	}
}
