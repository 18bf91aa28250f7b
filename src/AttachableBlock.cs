/// <summary>
/// Block type that reports itself as attachable by overriding IsAttachable to return true.
/// </summary>
public class AttachableBlock : BaseBlock {
	public AttachableBlock() {
		
	}

	public override bool IsAttachable() {
		return true;
	}
}
