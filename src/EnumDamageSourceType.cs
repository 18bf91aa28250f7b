/// <summary>
/// Causes of damage: a falling block, starving, a fall, radiation.
/// </summary>
public enum EnumDamageSourceType {
	FallingBlock,
	Starve,
	Fall,
	Radiation
}
