/// <summary>
/// A block kind whose class overrides nothing from BaseBlock.
/// </summary>
public class BlockCactus : BaseBlock {
}
