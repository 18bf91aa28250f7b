/*
 * Harvestable block that can stack in a column, where each block's meta holds the length of its
 * run. The meta and the first Harvest drop's count feed BlockHelper.Multiply to give the amount
 * offered on pickup. Activation moves the items into the bag and belt, clears the block and drops
 * any remainder at the player. A colliding player harvests it when the block below is not a
 * growable plant.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupBlock : BaseBlock {
	public PickupBlock() {
		fd0092 = true;
	}

	protected static string PropBabyPlant = "BabyPlant";

	public override void AddCollisionBounds(BlockValue _blockValue, int _x, int _y, int _z, float _distortedY, List<Bounds> _result) {
		// Only the four sides are inset by 0.2, so a block at (3, 5, 7) spans (3.2, 5, 7.2) to
		// (3.8, 6, 7.8).
		float inset = 0.2f;
		_result.Add(BlockBounds.FromMinMax(_x + inset, _y, _z + inset, _x + 1 - inset, _y + 1, _z + 1 - inset));
	}

	public override IList<Bounds> GetRayIntersectBounds(BlockValue _blockValue, Vector3 _blockPos) {
		// Reuses BaseBlock's shared static list after clearing it, so the next caller that uses
		// that list overwrites the returned contents.
		BaseBlock.staticList_IntersectRayWithBlockList.Clear();
		AddCollisionBounds(_blockValue, (int)_blockPos.x, (int)_blockPos.y, (int)_blockPos.z, 0f, BaseBlock.staticList_IntersectRayWithBlockList);
		return BaseBlock.staticList_IntersectRayWithBlockList;
	}

	public override bool OnEntityCollided(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue, EntityAlive _e) {
		if (!(_e is EntityPlayer2)) {
			return false;
		}
		int typeBelow = _world.GetBlock(_x, _y - 1, _z).type;
		// Harvest needs a non-empty block below that is not a growable plant. Even without a
		// harvest, a player touching the block is reported as collided.
		if (typeBelow > 0 && !BaseBlock.list[typeBelow].HasTag(BlockTags.GrowablePlant)) {
			Vector3i blockPos = new Vector3i(_x, _y, _z);
			DropHarvest(_world, _blockValue, blockPos, _world.GetLightBrightness(blockPos), GetFaceCenter(_blockValue, BlockFace.West), _e.entityId);
			_world.SetBlockRPC(blockPos, BlockValue.Air);
		}
		return true;
	}

	public override void OnNeighborBlockChanged(GameWorld world, Vector3i _myBlockPos, BlockValue _newNeighborBlockValue, BlockValue _oldNeighborBlockValue, Vector3i _blockPosThatChanged) {
		// Only changes in the same column, meaning the same x and z at any height, trigger a
		// recount.
		if (_myBlockPos.x == _blockPosThatChanged.x && _myBlockPos.z == _blockPosThatChanged.z) {
			UpdateStackSize(world, _myBlockPos);
		}
	}

	private void UpdateStackSize(GameWorld world, Vector3i blockPos) {
		int count = 1;
		int below = blockPos.y - 1;
		// Seen from 11, a run at heights 10 to 12 ends with below at 9, above at 13 and count at
		// 3.
		while (below > 1 && world.GetBlock(blockPos.x, below, blockPos.z).type == blockID) {
			below--;
			count++;
		}
		int above = blockPos.y + 1;
		while (above < Chunk.Height && world.GetBlock(blockPos.x, above, blockPos.z).type == blockID) {
			above++;
			count++;
		}
		// The run runs from below+1 to above-1, because both loops stop one past the last matching
		// block.
		for (int i = below + 1; i < above; i++) {
			BlockValue block = world.GetBlock(blockPos.x, i, blockPos.z);
			// The byte cast keeps only the low 8 bits of counts above 255.
			block.meta = (byte)count;
			world.SetBlockRPC(new Vector3i(blockPos.x, i, blockPos.z), block);
		}
	}

	private bool ReplaceWithBabyPlant(GameWorld world, Vector3i blockPos) {
		if (Properties.Values.ContainsKey(PropBabyPlant)) {
			BlockValue babyPlant = ItemBase.GetItem(Properties.Values[PropBabyPlant]).ToBlockValue();
			int i = blockPos.y - 1;
			while (i > 1 && world.GetBlock(blockPos.x, i, blockPos.z).type == blockID) {
				i--;
			}
			i++;
			world.SetBlockRPC(new Vector3i(blockPos.x, i, blockPos.z), babyPlant);
			for (i++; i < Chunk.Height; i++) {
				BlockValue block;
				if ((block = world.GetBlock(blockPos.x, i, blockPos.z)).type != blockID && block.type != babyPlant.type) {
					break;
				}
				world.SetBlockRPC(new Vector3i(blockPos.x, i, blockPos.z), BlockValue.Air);
			}
			return true;
		}
		return false;
	}

	private BlockActivationCommand[] activationCommands = new BlockActivationCommand[1]
	{
		new BlockActivationCommand("pickup", "pickup", _enabled: true)
	};

	public override string GetActivationText(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		List<BaseBlock.DropEntry> drops;
		int count;
		// Only the first Harvest entry is used. With no entry, or a non-positive result, this
		// returns null. The doubled braces leave a literal {0}.
		if (itemsToDrop.TryGetValue(EnumDropEvent.Harvest, out drops) && (count = BlockHelper.Multiply(_blockValue.meta, drops[0].count)) > 0) {
			return $"Press <{{0}}> to pick up {count} {drops[0].name}";
		}
		return null;
	}

	public override bool OnBlockActivated(GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		List<BaseBlock.DropEntry> drops;
		int count;
		if (itemsToDrop.TryGetValue(EnumDropEvent.Harvest, out drops) && (count = BlockHelper.Multiply(_blockValue.meta, drops[0].count)) > 0) {
			InventoryField inventoryField = new InventoryField(ItemBase.GetItem(drops[0].name), count);
			// When the transfer fails, the block stays and false is returned. On success both
			// grids are refreshed explicitly.
			if (NGuiInvGrid.TransferItemStackToBagAndBeltNoUpdate(NGuiInvGridCrafting.Instance.uiBag, NGuiInvGridCrafting.Instance.uiQuickAccess, ref inventoryField, null, null)) {
				NGuiInvGridCrafting.Instance.uiBag.UpdateContent();
				NGuiInvGridCrafting.Instance.uiQuickAccess.UpdateContent();
				_player.PlayOneShot("item_pickup");
				_world.SetBlockRPC(_blockPos, BlockValue.Air);
				// Whatever did not fit stays in inventoryField and is dropped at the player's
				// position.
				if (!inventoryField.IsEmpty()) {
					_world.GetGameManager().DropEntityItemServer((int)inventoryField.itemValue.rawData, inventoryField.count, _player.GetPosition(), Vector3.zero, new Vector3(0.5f, 0f, 0.5f), DropTypes.fd0065, _player.entityId);
					_player.PlayOneShot("itemdropped");
				}
				return true;
			}
		}
		return false;
	}

	public override BlockActivationCommand[] GetBlockActivationCommands(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		return activationCommands;
	}

	public override bool OnBlockActivatedCommand(int _indexInBlockActivationCommands, GameWorld _world, Vector3i _blockPos, int _cIdx, BlockValue _blockValue, EntityPlayer2 _player) {
		switch (_indexInBlockActivationCommands) {
			case 0:
				// The activation result is ignored, so command 0 reports handled even when nothing
				// was picked up.
				OnBlockActivated(_world, _blockPos, _cIdx, _blockValue, _player);
				return true;
			default:
				return false;
		}
	}
}
