// Stand-in for the UI toolkit's sprite widget.
using UnityEngine;

public class UISprite : MonoBehaviour {
	public float fillAmount;

	public string spriteName;
}
