using UnityEngine;
using System.Collections;

public class BtnTakePicture : MonoBehaviour {
	
	bool isTaking;
	
	
    void OnPress (bool isDown) {
		if(!isDown){
			isTaking = true;
			StartCoroutine(ScreenShot());
		}
	}
	
	/// <summary>
	/// Every step runs in the same frame, before the one yield.
	/// </summary>
	IEnumerator ScreenShot(){
		if(isTaking){
			string path = Application.persistentDataPath + "/Screenshot.png";
			Debug.Log("IMAGE PATH: " + path);
			Application.CaptureScreenshot(path); 
			EtceteraAndroid.saveImageToGallery(path, "Screenshot.png");
			EtceteraAndroid.showAlert("Foto", "Skærm billedet er gemt i telefonens album.", "Ok");
			isTaking = false;
		}
	yield return 0;
	}
	
}
