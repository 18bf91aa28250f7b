/// <summary>
/// An item: its type, and how much use has been taken off it, packed into rawData.
/// </summary>
public struct ItemValue {
	public static readonly ItemValue None = new ItemValue();

	/// <summary>The type in the low 16 bits, the use times in the high 16.</summary>
	public uint rawData;

	public ItemValue(int _type) {
		rawData = (uint)(ushort)_type;
	}

	public int type {
		get { return (int)(rawData & 0xFFFF); }
		set { rawData = (rawData & 0xFFFF0000) | (ushort)value; }
	}

	public int usetimes {
		get { return (int)(rawData >> 16); }
		set { rawData = (rawData & 0xFFFF) | ((uint)value << 16); }
	}

	/// <summary>
	/// The block that this item places; an item that is no block places air.
	/// </summary>
	public BlockValue ToBlockValue() {
		return new BlockValue { type = type < BaseBlock.list.Length ? type : 0 };
	}
}
