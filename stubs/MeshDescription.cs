// Stand-in for the renderer's mesh layer descriptions: one layer for solid blocks, one for water.
public class MeshDescription {
	public static readonly MeshDescription[] meshes = { new MeshDescription("opaque"), new MeshDescription("water") };

	public readonly string name;

	public MeshDescription(string _name) {
		name = _name;
	}
}
