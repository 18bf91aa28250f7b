/// <summary>
/// A player with name, aim and ping fields and running totals; AddScore adds its three amounts to
/// those totals, and PlayOneShot plays a sound under this entity's id.
/// </summary>
public class EntityPlayer2 : EntityPlayer {
	public string EntityName;

	public bool AimingGun;

	public int pingToServer;

	public int Score;

	public int KilledZombies;

	public int KilledPlayers;

	public void AddScore(int _score, int _zombieKills, int _playerKills, int _otherTeamNumber) {
		Score += _score;
		KilledZombies += _zombieKills;
		KilledPlayers += _playerKills;
	}

	public void PlayOneShot(string _soundName) {
		world.audioManager.PlayOneShot(entityId, _soundName);
	}
}
