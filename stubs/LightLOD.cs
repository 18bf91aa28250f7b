// Stand-in for the renderer's light on a block model: remembers whether it is switched on.
using UnityEngine;

public class LightLOD : MonoBehaviour {
	public bool bSwitchedOn;

	public void SwitchOnOff(bool _on) {
		bSwitchedOn = _on;
	}
}
