using UnityEngine;

/// <summary>
/// The model of a block that has one. It has a transform while its chunk is shown.
/// </summary>
public class EntityBlockCreationData {
	public string model;

	public bool bHasTransform;

	public Transform transform;
}
