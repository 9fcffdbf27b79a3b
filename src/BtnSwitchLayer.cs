/*
 * Asks the AR panel to switch layer up or down, as set by isUp, on release.
 */
using UnityEngine;

public class BtnSwitchLayer : MonoBehaviour {

	public bool isUp = true;
	
	public UISprite sprite;
	public UILabel label;
	
	void OnPress (bool isDown) {
		if(!isDown){
			PanelAR.instance.SwitchLayer(isUp);
		}
	}
}
