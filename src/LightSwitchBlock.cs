/*
 * Light block that can be toggled only in the editor. Bit 1 of meta holds the on state, which
 * decides whether the block emits light, which activation text is shown, and the state given to
 * the LightLOD on its child named Light.
 */
using UnityEngine;

    public class LightSwitchBlock : BaseBlock {
	private EntityBlockCreationData blockEntityData;

	private Vector3 lightPosition;

	public LightSwitchBlock() {

	}

	public override byte GetLightValue(BlockValue _blockValue) {
		// Bit 1 (value 2) of meta is the on state; when it is clear the block gives no light.
		if ((_blockValue.meta & 2) == 0) {
			return 0;
		}
		return base.GetLightValue(_blockValue);
	}

	public override string GetActivationText(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		if (_world.IsEditor()) {
			return (_blockValue.meta & 2) == 0 ? "Switch light on" : "Switch light off";
		}
		return null;
	}

	public override bool OnBlockActivated(GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		if (_world.IsEditor()) {
			IChunk chunkSync = _world.GetChunkSync(World.toChunkXZ(_blockPos.x), World.toChunkY(_blockPos.y), World.toChunkXZ(_blockPos.z));
			if (chunkSync != null) {
				EntityBlockCreationData blockEntity = chunkSync.GetBlockEntity(_blockPos);
				if (blockEntity != null && blockEntity.bHasTransform) {
					// Flips the on bit. With meta 6, (6 & 2) >> 1 is 1, so onBit is 0. Then 6 &
					// 253 gives 4, and 4 | 0 leaves 4, so the light switches off.
					byte onBit = (byte)(1 - ((_blockValue.meta & 2) >> 1));
					_blockValue.meta &= 253;
					_blockValue.meta |= (byte)(onBit << 1);
					blockEntity.transform.Find("Light").GetComponent<LightLOD>().SwitchOnOff((_blockValue.meta & 2) != 0);
					// The toggle happens only when the chunk is loaded and the block entity has a
					// transform. Otherwise false is returned and neither the light nor the block
					// changes.
					_world.SetBlockRPC(_blockPos, _blockValue);
					return true;
				}
			}
		}
		return false;
	}

	private BlockActivationCommand[] activationCommands = new BlockActivationCommand[1]
	{
		new BlockActivationCommand("light", "fire", _enabled: true)
	};

	public override BlockActivationCommand[] GetBlockActivationCommands(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		return activationCommands;
	}
}
