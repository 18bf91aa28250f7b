/// <summary>
/// Events that drop items; Harvest is the only one, value 0.
/// </summary>
public enum EnumDropEvent {
	Harvest
}
