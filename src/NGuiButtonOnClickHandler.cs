using UnityEngine;

/// <summary>
/// Passes its button's click on to the delegate.
/// </summary>
public class NGuiButtonOnClickHandler : MonoBehaviour {
	public INGuiButtonOnClick OnClickDelegate;

	/// <summary>The UI toolkit's message when the button is clicked.</summary>
	public void OnClick() {
		OnClickDelegate?.NGuiButtonOnClick(transform);
	}
}
