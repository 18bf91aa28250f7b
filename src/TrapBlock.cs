/// <summary>
/// A block type that declares nothing beyond what BaseBlock gives.
/// </summary>
public class TrapBlock : BaseBlock {
}
