/// <summary>
/// Declares no members, so all its behaviour comes from PowerLevelBlock.
/// </summary>
public class cl002a : PowerLevelBlock {
}
