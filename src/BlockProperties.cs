using System.Collections.Generic;

/// <summary>
/// A block's properties as its definition gives them.
/// </summary>
public class BlockProperties {
	public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
}
