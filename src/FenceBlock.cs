using UnityEngine;

public class FenceBlock : DecorBlock
{
    public FenceBlock()
    {
    }

    public override bool CanGrow(BlockValue _blockValue)
    {
        // Stages 0 through 5 can grow, up to a maximum of 6.
        return _blockValue.prop0042 < 6;
    }

    public override void Grow(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue)
    {
        BlockValue Air = this.fd008d;
        _blockValue.prop0042++;
        switch (_blockValue.prop0042)
        {
            case 1:
                _blockValue.prop0047 = 1;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
            case 2:
                _blockValue.prop0047 = 2;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
            case 3:
                // The move up happens only if the block above has prop0041 0. Otherwise nothing is
                // written, the incremented stage is lost, and the next Grow retries stage 3.
                if (_world.GetBlock(_x, _y + 1, _z).prop0041 == 0)
                {
                    Air.prop0047 = 0;
                    _world.SetBlockRPC(new Vector3i(_x, _y, _z), Air);
                    _blockValue.prop0047 = 1;
                    _world.SetBlockRPC(new Vector3i(_x, _y + 1, _z), _blockValue);
                }

                break;
            case 4:
                // This runs at the upper position. The block below must have the same prop0041 as
                // Air before either block is rewritten.
                BlockValue below = _world.GetBlock(_x, _y - 1, _z);
                if (below.prop0041 == Air.prop0041)
                {
                    below.prop0047 = 1;
                    _world.SetBlockRPC(new Vector3i(_x, _y - 1, _z), below);
                    _blockValue.prop0047 = 2;
                    _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                }

                break;
            case 5:
                // Growing up again requires an empty block above and an Air-type block below.
                if (_world.GetBlock(_x, _y + 1, _z).prop0041 == 0)
                {
                    if (_world.GetBlock(_x, _y - 1, _z).prop0041 == Air.prop0041)
                    {
                        Air.prop0047 = 0;
                        _world.SetBlockRPC(new Vector3i(_x, _y, _z), Air);
                        _blockValue.prop0047 = 1;
                        _world.SetBlockRPC(new Vector3i(_x, _y + 1, _z), _blockValue);
                    }
                }

                break;
            case 6:
                // Both blocks below must match Air's prop0041. The current position is then
                // written as Air, so the incremented _blockValue itself is never stored.
                BlockValue below2 = _world.GetBlock(_x, _y - 1, _z);
                if (below2.prop0041 == Air.prop0041)
                {
                    if (_world.GetBlock(_x, _y - 2, _z).prop0041 == Air.prop0041)
                    {
                        below2.prop0047 = 1;
                        _world.SetBlockRPC(new Vector3i(_x, _y - 1, _z), below2);
                        Air.prop0047 = 2;
                        _world.SetBlockRPC(new Vector3i(_x, _y, _z), Air);
                    }
                }

                break;
        }
    }
}
