/// <summary>
/// An otherwise empty class that only nests the two horde event kinds.
/// </summary>
public class AIDirector {
	public enum HordeEvent {
		Warning,
		Spawn
	}
}
