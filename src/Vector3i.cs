/// <summary>
/// Integer x, y and z, used for block and chunk-local positions in the world code.
/// </summary>
public struct Vector3i {
	public int x;
	public int y;
	public int z;

	public Vector3i(int _x, int _y, int _z) {
		x = _x;
		y = _y;
		z = _z;
	}
}
