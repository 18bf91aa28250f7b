/// <summary>
/// A block class with no members beyond those of BaseBlock.
/// </summary>
public class PlantBlock : BaseBlock {
}
