/*
 * NetPackage.Process receives an implementation of this beside the World and calls into it to act
 * on what the package read. One interface covers every package type.
 */
using System.Collections.Generic;

/// <summary>
/// What the packages ask of the game at the end that receives them.
/// </summary>
public interface INetConnectionCallbacks {
	void ChunkClusterInfo(int _id, int _blockSize, bool _isResizable, Vector2i _chunkMinPos, Vector2i _chunkMaxPos);

	void ConfigFileReceived(string _name, byte[] _data);

	/// <summary>
	/// Gives the manager whose OnUpdateTick applies the stats that GameStats has read.
	/// </summary>
	GameStateManager GetGameStateManager();

	void PersistentPlayerLogin(PersistentPlayerData _ppData);

	void PersistentPlayerEvent(string _playerId, string _otherPlayerId, EnumPersistentPlayerDataReason _reason);

	void SavePlayerData(int _clientId, PlayerDataFile _playerDataFile);

	void PlayerDisconnected(int _clientId);

	void PlayerDenied(string _reason);

	void PlayerId(int _id, int _teamNumber, PlayerDataFile _playerDataFile);

	/// <summary>
	/// The chunk is named by one long key, the same kind of value IChunkProviderIndicator returns.
	/// </summary>
	void RemoveChunk(long _chunkKey);

	/// <summary>
	/// The client with _exceptClientId is left out.
	/// </summary>
	void SetBlocksOnClients(int _exceptClientId, SetBlockPacket _package);

	void ChangeBlocks(string _persistentPlayerId, List<BlockChangeInfo> _blockChanges);

	void RequestToSpawnPlayer(int _clientId, string _playerName, string _className, string _skinTexture, int _chunkViewDim);

	void WorldInfo(string _gameMode, string _levelName, string _gameName, PersistentPlayerList _playerList);
}
