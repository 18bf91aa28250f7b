public class BlockCropsBlueberry : DecorBlock
{
    public BlockCropsBlueberry()
    {
    }

    public override bool CanGrow(BlockValue _blockValue)
    {
        // Stages 0 and 1 can grow. Growth stops at stage 2.
        return _blockValue.meta < 2;
    }

    public override void Grow(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue)
    {
        _blockValue.meta++;
        switch (_blockValue.meta)
        {
            case 1:
                _blockValue.meta2 = 1;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
            case 2:
                // At stage 2 the block is replaced by turnsInto. The incremented stage is discarded,
                // and the written block carries turnsInto's own values apart from meta2.
                _blockValue = turnsInto;
                _blockValue.meta2 = 0;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
        }
    }
}
