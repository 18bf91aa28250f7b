/*
 * Builds a Unity Bounds from two corners by setting its min and max.
 */
using UnityEngine;

public static class BlockBounds {
	public static Bounds FromMinMax(float _minX, float _minY, float _minZ, float _maxX, float _maxY, float _maxZ) {
		return new Bounds { min = new Vector3(_minX, _minY, _minZ), max = new Vector3(_maxX, _maxY, _maxZ) };
	}
}
