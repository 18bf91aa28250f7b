/// <summary>
/// Reuses the PlayerDataPacket wire format under its own package type. Process saves the player's
/// data through the base class first, and only then reports the client as disconnected.
/// </summary>
public class PlayerDisconnectPacket : PlayerDataPacket
{
    public PlayerDisconnectPacket()
    {
    }

    public PlayerDisconnectPacket(int _clientId, EntityPlayer _player) : base(_clientId, _player)
    {
    }

    public override PackageType GetPackageType() => PackageType.PlayerDisconnect;

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        base.Process(_world, _netConnectionCallback);
        _netConnectionCallback.PlayerDisconnected(this.clientId);
    }
}
