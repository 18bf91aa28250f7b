/// <summary>
/// Door block whose ownership and access checks go through a tile entity. When the block below
/// carries the Door tag, both methods first move one block down, so stacked door blocks resolve to
/// the tile entity beneath them.
/// </summary>
public class DoorBlock : BaseBlock {
	public DoorBlock() {
		
	}

	public override void Initialize() {
		base.Initialize();
	}

	public override void SetOwnerOnPlace(GameWorld _world, Vector3i _blockPos, BlockValue _blockValue, EntityPlayer2 _ea) {
		BlockValue block = _world.GetBlock(_blockPos.x, _blockPos.y - 1, _blockPos.z);
		if (BaseBlock.list[block.type].HasTag(BlockTags.Door)) {
			_blockPos = new Vector3i(_blockPos.x, _blockPos.y - 1, _blockPos.z);
		}
		OwnableTileEntity tileEntity = _world.GetTileEntity(_blockPos) as OwnableTileEntity;
		if (tileEntity == null) {
			return;
		}
		// The owner is the player id that the Authenticator returns for the entity name. If no
		// OwnableTileEntity sits at the resolved position, nothing is stored.
		string playerId = SingletonMonoBehaviour<Authenticator>.Instance.GetPlayerId(_ea.EntityName);
		tileEntity.SetOwner(playerId);
	}

	public override string GetActivationText(GameWorld _world, BlockValue _blockValue, Vector3i _blockPos, EntityPlayer2 _entityFocusing) {
		BlockValue block = _world.GetBlock(_blockPos.x, _blockPos.y - 1, _blockPos.z);
		if (BaseBlock.list[block.type].HasTag(BlockTags.Door)) {
			_blockPos = new Vector3i(_blockPos.x, _blockPos.y - 1, _blockPos.z);
			// The recursion repeats the downward check, so a column of door-tagged blocks is
			// walked to its lowest block. _blockValue is passed down unchanged, so the Window
			// check below still uses the focused block.
			return GetActivationText(_world, _blockValue, _blockPos, _entityFocusing);
		}
		AccessTileEntity tileEntity = _world.GetTileEntity(_blockPos) as AccessTileEntity;
		if (tileEntity == null) {
			return string.Empty;
		}
		if (BaseBlock.list[_blockValue.type].HasTag(BlockTags.Window)) {
			return null;
		}
		if (tileEntity.IsUserAllowed(SingletonMonoBehaviour<Authenticator>.Instance.GetPlayerId(_entityFocusing.EntityName))) {
			return "Press <{0}> to use";
		}
		return "No Access";
	}

	protected string openSound = "UseActions/open_door_wood";

	protected string closeSound = "UseActions/close_door_wood";
}
