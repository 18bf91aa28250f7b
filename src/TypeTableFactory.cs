/// <summary>
/// Supplies ClassFactory with a fixed table that maps names to block types for
/// CreateInstanceByName. The base class tries Type.GetType on the name first. If that fails, it
/// scans this table, comparing the name with each stored name after BlockHelper.CharsToString
/// converts it. On a match it builds the paired type with Activator.CreateInstance, which needs a
/// parameterless constructor.
/// </summary>
public class TypeTableFactory : ClassFactory {
	public TypeTableFactory() {}
	
	/// <summary>
	/// Holds 74 elements as 37 pairs, each a Type followed by its name as a char array. The scan
	/// returns on the first match, so if two names convert to the same string, the earlier pair
	/// wins.
	/// </summary>
	private static object[] typeTable = new object[74]
	{
		typeof(PlantBlock), "GjQ3OzMaOSo6PTw=".ToCharArray(), typeof(BlockCropsBlueberry), "GjQ3OzMbKjcoKxo0LT06PSoqIQ==".ToCharArray(), typeof(FenceBlock), "GjQ3OzMbKjcoKxs3KjY=".ToCharArray(), typeof(PickupBlock), "GjQ3OzMbKjcoKx8qNy82".ToCharArray(), typeof(BlueberryCropBlock), "GjQ3OzMbKjcoKwg3LDksNz0=".ToCharArray(), typeof(TrapBlock), "GjQ3OzMcOTU5Pz0=".ToCharArray(), typeof(UnsupportedBreakBlock), "GjQ3OzMcPTk8Pyo5Kys=".ToCharArray(), typeof(ItemBlock), "GjQ3OzMcNzcq".ToCharArray(),
		typeof(MoistureCropBlock), "GjQ3OzMeOSo1NDk2PA==".ToCharArray(), typeof(LockedContainerBlock), "GjQ3OzMeNyo/PQ==".ToCharArray(), typeof(DecorBlock), "GjQ3OzMfKjcvMTY/CDQ5Niw=".ToCharArray(), typeof(SlowingBlock), "GjQ3OzMQOSE=".ToCharArray(), typeof(BouncePadBlock), "GjQ3OzMSLTUoCDk8".ToCharArray(), typeof(AttachableBlock), "GjQ3OzMUOTw8PSo=".ToCharArray(),
		typeof(LightSwitchBlock), "GjQ3OzMUMT8wLA==".ToCharArray(), typeof(PowerLevelBlock), "GjQ3OzMUMSktMTw=".ToCharArray(), typeof(cl0029), "GjQ3OzMUMSktMTwVNy4xNj8=".ToCharArray(), typeof(cl002a), "GjQ3OzMUMSktMTwVNy4xNj8aLTszPSw=".ToCharArray(),
		typeof(cl002b), "GjQ3OzMUMSktMTwLLDksMTs=".ToCharArray(), typeof(cl002c), "GjQ3OzMUNzcs".ToCharArray(), typeof(cl002d), "GjQ3OzMVMTY9".ToCharArray(), typeof(cl002e), "GjQ3OzMVLSsxOw==".ToCharArray(),
		typeof(cl002f), "GjQ3OzMINDk2LA==".ToCharArray(), typeof(cl0030), "GjQ3OzMLMTo0MTY/Cj01Ny49".ToCharArray(),
		typeof(cl0031), "GjQ3OzMLND09KDE2Pxo5Pw==".ToCharArray(),
		typeof(TileEntityBlockBase), "GjQ3OzMIOSosMTs0PQ==".ToCharArray(),
		typeof(cl0032), "GjQ3OzMLKDEzPSs=".ToCharArray(), typeof(cl0033), "GjQ3OzMMOTQ0Pyo5Kys=".ToCharArray(), typeof(cl0034), "GjQ3OzMMFgw=".ToCharArray(), typeof(cl0035), "GjQ3OzMMNyo7MA==".ToCharArray(), typeof(cl0036), "GjQ3OzMMKi02Mw==".ToCharArray(), typeof(LadderBlock), "GjQ3OzMbOTUoPjEqPQ==".ToCharArray(), typeof(cl0037), "GjQ3OzMVNzw9NAwqPT0=".ToCharArray(), typeof(cl0038), "GjQ3OzMLPTstKj0UNzcs".ToCharArray(),
		typeof(cl0039), "GjQ3OzMLPTstKj0cNzcq".ToCharArray(), typeof(BlockCactus), "GjQ3OzMbOTssLSs=".ToCharArray(), typeof(BlockSign), "GjQ3OzMLMT82".ToCharArray()
	};

	/// <summary>
	/// Returns the single static array itself, shared by every instance.
	/// </summary>
	protected override object[] getTable() {
		return typeTable;
	}
}
