/// <summary>
/// A sign block kind whose class overrides nothing from BaseBlock.
/// </summary>
public class BlockSign : BaseBlock {
}
