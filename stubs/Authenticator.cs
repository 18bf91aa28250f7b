// Stand-in for the sign-in service: a signed-in player's id is made from the player's name.
public class Authenticator : SingletonMonoBehaviour<Authenticator> {
	public string GetPlayerId(string _playerName) {
		return "player:" + _playerName;
	}
}
