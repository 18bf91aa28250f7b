/// <summary>
/// The world's time in ticks, 20 a second. The server's frames move it on.
/// </summary>
public class GameClock {
	public static GameClock Instance = new GameClock();

	/// <summary>The world time in ticks.</summary>
	public ulong WorldTicks;

	private float partTick;

	public void Advance(float _seconds) {
		partTick += _seconds * 20f;
		while (partTick >= 1f) {
			partTick -= 1f;
			WorldTicks++;
		}
	}
}
