/// <summary>
/// A block's activation command, holding its text, icon and enabled flag.
/// </summary>
public class BlockActivationCommand {
	public string text;

	public string icon;

	public bool enabled;

	public BlockActivationCommand(string _text, string _icon, bool _enabled) {
		text = _text;
		icon = _icon;
		enabled = _enabled;
	}
}
