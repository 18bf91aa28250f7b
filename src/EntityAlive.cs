/*
 * Keeps the entity's position and, once a world is set, reports contacts on each SetPosition. It
 * calls OnEntityStepped on the block one below the feet cell, then walks every cell under a box
 * 0.6 wide and 1.8 tall standing on the position. It calls OnEntityCollided on each solid block
 * whose collision bounds intersect that box.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A living entity of the world. Moving it tells the block under its feet and each block whose
/// collision bounds it touches.
/// </summary>
public class EntityAlive {
	public const int InvalidEntityId = -1;

	public static int fd007c;

	/// <summary>The entity's id.</summary>
	public int entityId;

	/// <summary>The entity's motion.</summary>
	public Vector3 motion;

	public float speed;

	public World world;

	private Vector3 position;

	public Vector3 GetPosition() {
		return position;
	}

	public void SetPosition(Vector3 _position) {
		position = _position;
		// Without a world only the position is stored.
		if (world == null) {
			return;
		}
		Vector3i feet = World.worldToBlockPos(_position);
		BlockValue below = world.GetBlock(feet.x, feet.y - 1, feet.z);
		BaseBlock.list[below.type].OnEntityStepped(world, feet.x, feet.y - 1, feet.z, below, this);
		// For position (10.5, 64, 3.9) the box spans x 10.2 to 10.8 and z 3.6 to 4.2, so the walk
		// covers x cell 10, z cells 3 and 4, and y from the feet row up to 65.
		Bounds box = BlockBounds.FromMinMax(_position.x - 0.3f, _position.y, _position.z - 0.3f, _position.x + 0.3f, _position.y + 1.8f, _position.z + 0.3f);
		List<Bounds> bounds = new List<Bounds>();
		for (int x = BlockHelper.Fastfloor(box.min.x); x <= BlockHelper.Fastfloor(box.max.x); x++) {
			for (int y = feet.y; y <= BlockHelper.Fastfloor(box.max.y); y++) {
				for (int z = BlockHelper.Fastfloor(box.min.z); z <= BlockHelper.Fastfloor(box.max.z); z++) {
					BlockValue blockValue = world.GetBlock(x, y, z);
					// Blocks of type 0 are skipped before any bounds are asked for.
					if (blockValue.type == 0) {
						continue;
					}
					BaseBlock block = BaseBlock.list[blockValue.type];
					// One list is reused, so it is cleared before each block adds its bounds.
					bounds.Clear();
					block.AddCollisionBounds(blockValue, x, y, z, 0f, bounds);
					if (bounds.Exists(b => b.Intersects(box))) {
						block.OnEntityCollided(world, x, y, z, blockValue, this);
					}
				}
			}
		}
	}
}
