/// <summary>
/// Declares no members, so all its behaviour comes from PowerLevelBlock.
/// </summary>
public class cl0029 : PowerLevelBlock {
}
