/// <summary>
/// Firing phases held in one byte: off, starting, looping.
/// </summary>
public enum ItemActionFiringState : byte {
	Off,
	Start,
	Loop
}
