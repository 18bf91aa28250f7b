// Stand-in for the game's audio: keeps the sounds it was asked to play, with who played them.
using System.Collections.Generic;

public class AudioManager {
	public readonly List<string> played = new List<string>();

	public void PlayOneShot(int _entityId, string _soundName) {
		played.Add(_entityId + ":" + _soundName);
	}

	public void PlayLocalOneShot(int _playerId, string _soundName) {
		played.Add(_playerId + ":" + _soundName);
	}
}
