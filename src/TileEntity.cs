using System;
using System.IO;

/// <summary>
/// Data that a block keeps in its chunk, at a position inside the chunk.
/// </summary>
public abstract class TileEntity {
	public Vector3i localChunkPos;

	public int entityId = EntityAlive.InvalidEntityId;

	/// <summary>What changed, in bits that the subclass defines.</summary>
	public int dataObject;

	/// <summary>Those who want to hear of each change.</summary>
	public Action<TileEntity> listeners;

	/// <summary>Whether a change waits for the world tick that sends it to the other ends.</summary>
	public bool isChangeUnsent;

	protected Chunk chunk;

	protected TileEntity(Chunk _chunk) {
		chunk = _chunk;
	}

	public static TileEntity Instantiate(TileEntityType _type, Chunk _chunk) {
		switch (_type) {
			case TileEntityType.Campfire:
				return new TileEntityCampfire(_chunk);
			case TileEntityType.Locked:
				return new LockedTileEntity(_chunk);
		}
		return null;
	}

	public abstract TileEntityType GetTileEntityType();

	public Vector3i ToWorldPos() {
		return new Vector3i(chunk.X * Chunk.Size + localChunkPos.x, localChunkPos.y, chunk.Z * Chunk.Size + localChunkPos.z);
	}

	public virtual void UpdateTick(World world) {
	}

	protected virtual void setModified() {
		SetChunkModified();
		NotifyListeners();
		isChangeUnsent = true;
	}

	public void SetChunkModified() {
		chunk.isModified = true;
	}

	public void NotifyListeners() {
		listeners?.Invoke(this);
	}

	public virtual void read(BinaryReader _br) {
		localChunkPos = new Vector3i(_br.ReadInt32(), _br.ReadInt32(), _br.ReadInt32());
		entityId = _br.ReadInt32();
	}

	public virtual void write(BinaryWriter _bw) {
		_bw.Write(localChunkPos.x);
		_bw.Write(localChunkPos.y);
		_bw.Write(localChunkPos.z);
		_bw.Write(entityId);
	}
}
