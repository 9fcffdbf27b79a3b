/*
 * Launches the QR scanner on release, even if the touch was dragged.
 */
using UnityEngine;

public class BtnOpenScanner : MonoBehaviour {

	void OnPress (bool isDown) {
		if(!isDown){
			QRScanner.LaunchScanner();
		}
	}
}
