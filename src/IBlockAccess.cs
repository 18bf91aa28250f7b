/// <summary>
/// Read access to blocks, as the world gives it.
/// </summary>
public interface IBlockAccess {
}
