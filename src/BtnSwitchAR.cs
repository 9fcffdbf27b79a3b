/*
 * Toggles AR on the panel on release and bolds whichever of the on and off labels matches the new
 * setting.
 */
using UnityEngine;

public class BtnSwitchAR : MonoBehaviour {

	public UILabel lbOn;
	public UILabel lbOff;

	public Font normalFont;
	public Font boldFont;
	
	void OnPress (bool isDown) {
		if(!isDown){
			if(PanelAR.instance.arEnabled){
				PanelAR.instance.SwitchAR(false);
				lbOn.trueTypeFont = normalFont;
				lbOff.trueTypeFont = boldFont;
			} else {
				PanelAR.instance.SwitchAR(true);
				lbOn.trueTypeFont = boldFont;
				lbOff.trueTypeFont = normalFont;
			}
		}
	}
}
