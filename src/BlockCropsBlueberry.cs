public class BlockCropsBlueberry : DecorBlock
{
    public BlockCropsBlueberry()
    {
    }

    public override bool CanGrow(BlockValue _blockValue)
    {
        // Stages 0 and 1 can grow. Growth stops at stage 2.
        return _blockValue.prop0042 < 2;
    }

    public override void Grow(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue)
    {
        _blockValue.prop0042++;
        switch (_blockValue.prop0042)
        {
            case 1:
                _blockValue.prop0047 = 1;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
            case 2:
                // At stage 2 the block is replaced by fd008d. The incremented stage is discarded,
                // and the written block carries fd008d's own values apart from prop0047.
                _blockValue = fd008d;
                _blockValue.prop0047 = 0;
                _world.SetBlockRPC(new Vector3i(_x, _y, _z), _blockValue);
                break;
        }
    }
}
