/// <summary>
/// A player entity with no members beyond those of EntityAlive.
/// </summary>
public class EntityPlayer : EntityAlive {
}
