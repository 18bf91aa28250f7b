/// <summary>
/// Keeps the game's state in step with the game stats.
/// </summary>
public class GameStateManager {
	public void OnUpdateTick() {
		GameStats.Instance.Apply();
	}
}
