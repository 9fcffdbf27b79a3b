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
	/// The capture writes its file later, at the end of the frame; the album save waits for it.
	/// </summary>
	IEnumerator ScreenShot(){
		if(isTaking){
			string path = Application.persistentDataPath + "/Screenshot.png";
			Debug.Log("IMAGE PATH: " + path);
			System.IO.File.Delete(path);
			Application.CaptureScreenshot(path); 
			while(!System.IO.File.Exists(path)){
				yield return 0;
			}
			EtceteraAndroid.saveImageToGallery(path, "Screenshot.png");
			EtceteraAndroid.showAlert("Foto", "Skærm billedet er gemt i telefonens album.", "Ok");
			isTaking = false;
		}
	yield return 0;
	}
	
}
