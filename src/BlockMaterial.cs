using System.Collections.Generic;

/// <summary>
/// What a block is made of; blocks of one material share the instance.
/// </summary>
public class BlockMaterial {
	public static readonly Dictionary<string, BlockMaterial> materials = new Dictionary<string, BlockMaterial>();

	/// <summary>Water.</summary>
	public bool isWater;

	/// <summary>May stand on farmland.</summary>
	public bool allowedOnFarmland;

	/// <summary>Gives support to the block above.</summary>
	public bool givesSupport;
}
