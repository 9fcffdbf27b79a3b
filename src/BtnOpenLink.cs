/*
 * Opens the configured URL when a press is released without dragging.
 */
using UnityEngine;

public class BtnOpenLink : MonoBehaviour {

	public string URL;
	
	void OnPress (bool isDown) {
		if(!isDown && !UICamera.currentTouch.dragStarted){
			Application.OpenURL(URL);
		}
	}
}
