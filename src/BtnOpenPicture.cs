/*
 * Gallery thumbnail that takes its id from its object name, downloads its image the first time its
 * widget is visible, and opens that image in the single view when released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BtnOpenPicture : MonoBehaviour {

	public UITexture widget;
	
	public int id;
	
	public UITexture image;
	public UILabel author;
	public UILabel date;
	
	public UILabel description;
	
	public bool isLarge = true;
	public bool loadingImage = true;
	
	void Start(){
		// The object name must parse as an integer, so "7" gives id 7; ToInt32 throws on any other
		// name.
		id = System.Convert.ToInt32(transform.name);
	}
	
	void OnPress (bool isDown) {
		if(!isDown && !UICamera.currentTouch.dragStarted){
			InstagramSingle.instance.SetActiveId(id);
			StateMachine.instance.SwitchState(StateMachine.State.GallerySingle, true);
		}
	}
		
	void Update () {
		if(widget.isVisible && loadingImage){
			// The flag is cleared first so the download starts only once.
			loadingImage = false;
			StartCoroutine(LoadImage());
		}
	}
	
	public IEnumerator LoadImage(){
		WWW imageRequest;
		
		if (isLarge)
			imageRequest = new WWW (Backend.instaItems[id].linkMedium);
		else
			imageRequest = new WWW (Backend.instaItems[id].linkSmall);
		yield return imageRequest;
		
		if(!string.IsNullOrEmpty(imageRequest.error)){
			Debug.Log(imageRequest.error);
		} else {
			widget.mainTexture = imageRequest.texture;
		}
	}
}
