/*
 * Sends the game mode, level name, game name and persistent player list to a peer, which passes
 * them to the connection callback's WorldInfo. The three strings come first, followed by the
 * player list in PersistentPlayerList's own format.
 */
using System.IO;

public class WorldInfoPacket : NetPackage
{
    private string gameMode;
    private string levelName;
    private string gameName;
    private PersistentPlayerList playerList;

    public WorldInfoPacket()
    {
    }

    public WorldInfoPacket(string _gameMode, string _levelName, string _gameName, PersistentPlayerList _playerList)
    {
        this.gameMode = _gameMode;
        this.levelName = _levelName;
        this.gameName = _gameName;
        this.playerList = _playerList;
    }

    public override PackageType GetPackageType() => PackageType.WorldInfo;

    public override void Read(BinaryReader _reader)
    {
        this.gameMode = _reader.ReadString();
        this.levelName = _reader.ReadString();
        this.gameName = _reader.ReadString();
        this.playerList = PersistentPlayerList.Read(_reader);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        // All three strings must be non-null, because BinaryWriter.Write(string) throws on null.
        _writer.Write(this.gameMode);
        _writer.Write(this.levelName);
        _writer.Write(this.gameName);
        // A missing list is written as an empty one, so the reader always finds list data after
        // the strings and the layout stays aligned.
        if (this.playerList != null)
            this.playerList.Write(_writer);
        else
            PersistentPlayerList.WriteEmpty(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        _netConnectionCallback.WorldInfo(this.gameMode, this.levelName, this.gameName, this.playerList);
    }

    public override int GetSize() => 40;
}
