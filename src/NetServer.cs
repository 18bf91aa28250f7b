/// <summary>
/// A server class with no members of its own.
/// </summary>
public class NetServer {
}
