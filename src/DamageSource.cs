/*
 * Describes one source of damage: its kind, a direction, the id of the entity that caused it, an
 * override flag and a multiplier that defaults to 1. Shared static instances cover the kinds
 * created without a direction. The direction constructor also takes the entity id from
 * EntityAlive.fd007c. The base getters return null for the display name and zero for the hit
 * position and texture offset.
 */
using UnityEngine;

public class DamageSource {
	/// <summary>
	/// Direction stays Vector3.zero and damageSourceEntityId stays 0, their field defaults.
	/// </summary>
	public DamageSource(EnumDamageSourceType _dsn) {
		damageType = _dsn;
	}

	public DamageSource(EnumDamageSourceType _dsn, Vector3 _direction) {
		damageType = _dsn;
		direction = _direction;
		damageSourceEntityId = EntityAlive.fd007c;
	}

	/// <summary>
	/// Every caller shares these static instances, so a SetOverridden or DamageMultiplier change
	/// made through one is seen everywhere it is used.
	/// </summary>
	public static DamageSource FallingBlockDamage = new DamageSource(EnumDamageSourceType.FallingBlock);

	public static DamageSource StarveDamage = new DamageSource(EnumDamageSourceType.Starve);

	public static DamageSource FallDamage = new DamageSource(EnumDamageSourceType.Fall);

	public static DamageSource RadiationDamage = new DamageSource(EnumDamageSourceType.Radiation);

	public virtual Vector3 GetDirection() {
		return direction;
	}

	public virtual int GetDamageSourceEntityId() {
		return damageSourceEntityId;
	}

	public virtual string GetDisplayName() {
		return null;
	}

	public virtual Vector3 GetHitPosition() {
		return Vector3.zero;
	}

	public virtual Vector2 GetTextureOffset() {
		return Vector2.zero;
	}

	protected int damageSourceEntityId;

	private Vector3 direction;

	public virtual EnumDamageSourceType GetName() {
		return damageType;
	}

	public void SetOverridden(bool _b) {
		isOverridden = _b;
	}

	public virtual bool IsOverridden() {
		return isOverridden;
	}

	public float DamageMultiplier {
		get {
			return damageMultiplier;
		}
		set {
			damageMultiplier = value;
		}
	}

	private EnumDamageSourceType damageType;

	private bool isOverridden;

	private float damageMultiplier = 1f;
}
