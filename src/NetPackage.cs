/*
 * Each package goes out as one type byte followed by its own fields. The base Write emits only
 * that byte, so an override of Write has to call base.Write before writing anything else.
 * ReadPackage reads the byte, creates the package class that matches it, and hands the rest of the
 * stream to that package's Read. Read therefore starts right after the byte. Process then acts on
 * the read package with the World and the connection callbacks.
 */
using System.IO;

/// <summary>
/// A package of the game's network protocol: its type goes first on the wire, then what the
/// package writes.
/// </summary>
public abstract class NetPackage
{
    public virtual void Write(BinaryWriter _writer)
    {
        // The cast fits because PackageType is byte-backed, with 23 members valued 0 to 22.
        _writer.Write((byte)GetPackageType());
    }

    public abstract void Read(BinaryReader _reader);

    public abstract void Process(World _world, INetConnectionCallbacks _netConnectionCallback);

    public abstract int GetSize();

    /// <summary>
    /// PackageType here is the nested NetPackageManager enum, reached through a global alias.
    /// </summary>
    public abstract PackageType GetPackageType();

    public class NetPackageManager
    {
        /// <summary>
        /// Values follow declaration order from 0: AddScore is 0, SetBlock 17 and WorldSpawnPoints
        /// 22. Inserting or reordering a member moves every later byte on the wire, so both ends
        /// must use the same order.
        /// </summary>
        public enum PackageType : byte
        {
            AddScore,
            BlockInfo,
            ChunkClusterInfo,
            ChunkData,
            ChunkRemove,
            ClientInfo,
            ConfigFile,
            GameStats,
            ItemActionEffects,
            PersistentPlayerData,
            PlayerData,
            PlayerDenied,
            PlayerDisconnect,
            PlayerHordeEvent,
            PlayerId,
            RecipesList,
            RequestToSpawnPlayer,
            SetBlock,
            TELockServer,
            TEUnlockServer,
            TileEntity,
            WorldInfo,
            WorldSpawnPoints
        }

        /// <summary>
        /// Reads the next package: its type, then the package itself.
        /// </summary>
        public static NetPackage ReadPackage(BinaryReader _reader)
        {
            NetPackage package;
            // Exactly one byte is read, which leaves the reader at the start of the package body.
            switch ((PackageType)_reader.ReadByte())
            {
                case PackageType.AddScore: package = new AddScorePacket(); break;
                case PackageType.BlockInfo: package = new BlockInfoPacket(); break;
                case PackageType.ChunkClusterInfo: package = new ChunkClusterInfoPacket(); break;
                // Some class names differ from their type names; ChunkData is read by ChunkSend,
                // for example.
                case PackageType.ChunkData: package = new ChunkSend(); break;
                case PackageType.ChunkRemove: package = new RemoveChunkPacket(); break;
                case PackageType.ClientInfo: package = new ClientInfoPacket(); break;
                case PackageType.ConfigFile: package = new ConfigFilePacket(); break;
                case PackageType.GameStats: package = new GameStatsPacket(); break;
                case PackageType.ItemActionEffects: package = new ItemActionEffectsPacket(); break;
                case PackageType.PersistentPlayerData: package = new PersistentPlayerDataPacket(); break;
                case PackageType.PlayerData: package = new PlayerDataPacket(); break;
                case PackageType.PlayerDenied: package = new PlayerDeniedPacket(); break;
                case PackageType.PlayerDisconnect: package = new PlayerDisconnectPacket(); break;
                case PackageType.PlayerHordeEvent: package = new HordeEventPacket(); break;
                case PackageType.PlayerId: package = new PlayerIdPacket(); break;
                case PackageType.RecipesList: package = new RecipesListPacket(); break;
                case PackageType.RequestToSpawnPlayer: package = new SpawnPlayerPacket(); break;
                case PackageType.SetBlock: package = new SetBlockPacket(); break;
                case PackageType.TELockServer: package = new TELockPacket(); break;
                case PackageType.TEUnlockServer: package = new TEUnlockPacket(); break;
                case PackageType.TileEntity: package = new TileEntityPacket(); break;
                case PackageType.WorldInfo: package = new WorldInfoPacket(); break;
                // The default case takes WorldSpawnPoints and also every byte from 23 to 255, so
                // an unlisted byte is read as a spawn points package.
                default: package = new WorldSpawnPointsPacket(); break;
            }
            package.Read(_reader);
            // The package returned has been read but not processed; the caller still runs Process.
            return package;
        }
    }
}
