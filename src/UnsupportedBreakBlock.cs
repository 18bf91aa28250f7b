public class UnsupportedBreakBlock : BaseBlock {
	public UnsupportedBreakBlock() {

	}

	public override void OnNeighborBlockChanged(GameWorld world, Vector3i _myBlockPos, BlockValue _newNeighborBlockValue, BlockValue _oldNeighborBlockValue, Vector3i _blockPosThatChanged) {
		// The block breaks when the block directly below changes to one whose material.givesSupport is
		// false.
		if (_blockPosThatChanged.x == _myBlockPos.x && _blockPosThatChanged.z == _myBlockPos.z && _blockPosThatChanged.y == _myBlockPos.y - 1 && !BaseBlock.list[_newNeighborBlockValue.type].material.givesSupport) {
			world.SetBlockRPC(_myBlockPos, BlockValue.Air);
		}
	}

	public override BlockValue GetPlacementValue(BlockValue _blockValue, System.Random _random) {
		// Next(15) gives 0 to 14, so placement picks a random variant in that range.
		_blockValue.meta = (byte)_random.Next(15);
		return _blockValue;
	}
}
