/*
 * Sends a BlockInfoData snapshot and installs it as the receiving world's BlockInfo. Serialization
 * is left entirely to BlockInfoData's own Read and Write.
 */
using System.IO;

public class BlockInfoPacket : NetPackage
{
    private BlockInfoData blockInfo;

    public BlockInfoPacket()
    {
    }

    public BlockInfoPacket(BlockInfoData _bi)
    {
        this.blockInfo = _bi;
    }

    public override PackageType GetPackageType() => PackageType.BlockInfo;

    public override void Read(BinaryReader _reader)
    {
        // Reads into the shared BlockInfoData.Instance rather than a new object, so Process
        // assigns that same instance to the world.
        this.blockInfo = BlockInfoData.Instance;
        this.blockInfo.Read(_reader);
    }

    public override void Write(BinaryWriter _writer)
    {
        base.Write(_writer);
        this.blockInfo.Write(_writer);
    }

    public override void Process(World _world, INetConnectionCallbacks _netConnectionCallback)
    {
        if (_world == null)
            return;
        _world.BlockInfo = this.blockInfo;
    }

    public override int GetSize() => 8;
}
