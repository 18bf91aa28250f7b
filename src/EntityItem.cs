/// <summary>
/// An item lying in the world.
/// </summary>
public class EntityItem : EntityAlive {
	public InventoryField itemStack;
}
