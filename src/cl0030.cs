/// <summary>
/// Declares no members, so all its behaviour comes from BaseBlock.
/// </summary>
public class cl0030 : BaseBlock {
}
