/// <summary>
/// Subclass of BlockCropsBlueberry that adds no behaviour of its own.
/// </summary>
public class BlueberryCropBlock : BlockCropsBlueberry {
	public BlueberryCropBlock() {
	}
}
