using System;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Block whose placement creates one TileEntityCampfire per position. Light and particles follow
/// meta: zero is dark, any other value is lit.
/// </summary>
public class LadderBlock : TileEntityBlockBase
{
    protected int lootList;
    private BlockActivationCommand[] activationCommands = new BlockActivationCommand[]
    {
        new BlockActivationCommand("open", "fire", true)
    };

    public LadderBlock()
    {
    }

    public override void OnBlockPlacedBy(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, EntityPlayer2 _ea)
    {
    }

    public override void OnBlockAddedToChunk(GameWorld world, Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue)
    {
        base.OnBlockAddedToChunk(world, _chunk, _x, _y, _z, _blockValue);
        // The tile entity stores a chunk-local position. OnBlockRemovedFromChunk builds that
        // position the same way, so both must change together.
        TileEntityCampfire campfire = new TileEntityCampfire(_chunk);
        campfire.localChunkPos = new Vector3i(World.toBlockXZ(_x), _y, World.toBlockXZ(_z));
        _chunk.AddTileEntity(campfire);
    }

    public override void OnBlockRemovedFromChunk(GameWorld world, Chunk _chunk, int _x, int _y, int _z, BlockValue _blockValue)
    {
        base.OnBlockRemovedFromChunk(world, _chunk, _x, _y, _z, _blockValue);
        // The removal position must match the one built in OnBlockAddedToChunk, or the tile
        // entity will not be found.
        _chunk.RemoveTileEntityAt<TileEntityCampfire>(world, new Vector3i(World.toBlockXZ(_x), _y, World.toBlockXZ(_z)));
    }

    public override void OnBlockDestroyed(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, int _entityId)
    {
        _world.GetGameManager()
            .RemoveBlockParticleEffect(_blockPos);
    }

    public override bool OnBlockActivated(GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player)
    {
        // This is a direct cast, so a tile entity of another type throws. Only a missing entity
        // returns false.
        TileEntityCampfire campfire = (TileEntityCampfire) _world.GetTileEntity(_blockPos);
        if (campfire == null)
        {
            return false;
        }
        _player.AimingGun = false;
        Vector3i tePos = campfire.ToWorldPos();
        // The lock is requested by world position and entity id. True is returned whether or not
        // the lock is granted.
        _world.GetGameManager().TELockServer(tePos.x, tePos.y, tePos.z, campfire.entityId, _player.entityId);
        return true;
    }

    public override byte GetLightValue(BlockValue _blockValue)
    {
        // Lit blocks give full light 15. This matches the 0 and 15 that TileEntityCampfire writes
        // into meta.
        return (byte) (_blockValue.meta == 0 ? 0 : 15);
    }

    protected override void checkParticles(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue)
    {
        // Particles are added or removed only when they disagree with the lit state. Repeated
        // calls with no change do nothing.
        bool particleOnServer = _world.GetGameManager().HasBlockParticleEffect(new Vector3i(_x, _y, _z));
        if (_blockValue.meta != 0 && !particleOnServer)
        {
            base.addParticles(_world, _x, _y, _z, _blockValue);
        }
        else if (_blockValue.meta == 0 && particleOnServer)
        {
            removeParticles(_world, _x, _y, _z, _blockValue);
        }
    }

    public override string GetActivationText(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing)
    {
        return "Press <{0}> to use";
    }

    public override bool OnBlockActivatedCommand(int _indexInBlockActivationCommands, GameWorld _world, Vector3i _blockPos, int _cIdx,
        BlockValue _blockValue, EntityPlayer2 _player)
    {
        // Only command 0, the single "open" entry, is handled. Every other index returns false.
        if (_indexInBlockActivationCommands == 0)
        {
            return OnBlockActivated(_world, _blockPos, _cIdx, _blockValue, _player);
        }

        return false;
    }

    public override BlockActivationCommand[] GetBlockActivationCommands(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos,
        EntityPlayer2 _entityFocusing)
    {
        // Every call returns the same array instance, so callers share it.
        return activationCommands;
    }
}
