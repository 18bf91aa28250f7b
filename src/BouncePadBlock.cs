/// <summary>
/// Launches any living entity that steps on it upward by setting its vertical motion to 3, and
/// attaches by its top face.
/// </summary>
public class BouncePadBlock : BaseBlock {
	public BouncePadBlock() {
		
	}

	public override void OnEntityStepped(GameWorld _world, int _x, int _y, int _z, BlockValue _blockValue, EntityAlive entity) {
		entity.motion.y = 3f;
	}

	public override BlockFace GetAttachFace() {
		return BlockFace.Top;
	}
}
