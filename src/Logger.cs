/// <summary>
/// A named part of the log that can be switched off; errors are always written.
/// </summary>
public class Logger {
	private readonly string name;

	private readonly bool enabled;

	public Logger(string _name, bool _enabled) {
		name = _name;
		enabled = _enabled;
	}

	public void Out(string _text) {
		if (enabled) {
			Log.Out(name + " " + _text);
		}
	}

	public void Error(string _text) {
		Log.Error(name + " " + _text);
	}

	public void Begin(string _section, string _text) {
		Out("begin " + _section + _text);
	}

	public void End(string _section, string _text) {
		Out("end " + _section + _text);
	}
}
