/// <summary>
/// Kinds of drop; Harvest is the first, with value 0.
/// </summary>
public enum DropTypes {
	Harvest,
	fd0065
}
