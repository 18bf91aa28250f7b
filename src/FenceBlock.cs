using UnityEngine;

public class FenceBlock : DecorBlock
{
    public FenceBlock()
    {
    }

    public override bool CanGrow(BlockValue _blockValue)
    {
        // Stages 0 through 5 can grow, up to a maximum of 6.
        return _blockValue.meta < 6;
    }

    public override void Grow(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue)
    {
        BlockValue turnsInto = this.turnsInto;
        _blockValue.meta++;
        switch (_blockValue.meta)
        {
            case 1:
                _blockValue.meta2 = 1;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
            case 2:
                _blockValue.meta2 = 2;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
            case 3:
                // The move up happens only if the block above has type 0. Otherwise nothing is
                // written, the incremented stage is lost, and the next Grow retries stage 3.
                if (_world.GetBlock(_x, _y + 1, _z).type == 0)
                {
                    turnsInto.meta2 = 0;
                    _world.SetBlockRPC(new Vector3i(_x, _y, _z), turnsInto);
                    _blockValue.meta2 = 1;
                    _world.SetBlockRPC(new Vector3i(_x, _y + 1, _z), _blockValue);
                }

                break;
            case 4:
                // This runs at the upper position. The block below must have the same type as
                // turnsInto before either block is rewritten.
                BlockValue below = _world.GetBlock(_x, _y - 1, _z);
                if (below.type == turnsInto.type)
                {
                    below.meta2 = 1;
                    _world.SetBlockRPC(new Vector3i(_x, _y - 1, _z), below);
                    _blockValue.meta2 = 2;
                    _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                }

                break;
            case 5:
                // Growing up again requires an empty block above and a turnsInto-type block below.
                if (_world.GetBlock(_x, _y + 1, _z).type == 0)
                {
                    if (_world.GetBlock(_x, _y - 1, _z).type == turnsInto.type)
                    {
                        turnsInto.meta2 = 0;
                        _world.SetBlockRPC(new Vector3i(_x, _y, _z), turnsInto);
                        _blockValue.meta2 = 1;
                        _world.SetBlockRPC(new Vector3i(_x, _y + 1, _z), _blockValue);
                    }
                }

                break;
            case 6:
                // Both blocks below must match turnsInto's type. The current position is then
                // written as turnsInto, so the incremented _blockValue itself is never stored.
                BlockValue below2 = _world.GetBlock(_x, _y - 1, _z);
                if (below2.type == turnsInto.type)
                {
                    if (_world.GetBlock(_x, _y - 2, _z).type == turnsInto.type)
                    {
                        below2.meta2 = 1;
                        _world.SetBlockRPC(new Vector3i(_x, _y - 1, _z), below2);
                        turnsInto.meta2 = 2;
                        _world.SetBlockRPC(new Vector3i(_x, _y, _z), turnsInto);
                    }
                }

                break;
        }
    }
}
