using System;

public static class BlockHelper {
	/// <summary>
	/// Makes a string of the characters as they stand.
	/// </summary>
	public static string CharsToString(char[] _chars) {
		return new string(_chars);
	}

	public static int Multiply(int _a, int _b) {
		return _a * _b;
	}

	public static int FastMin(int _a, int _b) {
		return Math.Min(_a, _b);
	}

	public static int FastMax(int _a, int _b) {
		return _a > _b ? _a : _b;
	}

	public static int Fastfloor(float _f) {
		return (int)Math.Floor(_f);
	}
}
