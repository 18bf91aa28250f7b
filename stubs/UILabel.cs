// Stand-in for the UI toolkit's text label widget.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}
