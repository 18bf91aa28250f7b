using System;

/// <summary>
/// The game's log, printed as it is written.
/// </summary>
public static class Log {
	public static void Out(string _text) {
		Console.WriteLine("INF " + _text);
	}

	public static void Error(string _text) {
		Console.WriteLine("ERR " + _text);
	}

	public static void Exception(Exception _e) {
		Console.WriteLine("EXC " + _e);
	}
}
