/*
 * Fills the single picture view from Backend.instaItems by index: SetActiveId writes the three
 * labels at once, clears the image, then starts a coroutine that sets the medium-size texture when
 * its request ends, so a failed request leaves the image empty.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The single picture view of the gallery.
/// </summary>
public class InstagramSingle : MonoBehaviour {

	public static InstagramSingle instance;

	public int activeID;

	public UITexture image;
	public UILabel author;
	public UILabel date;
	public UILabel description;

	void Awake(){
		instance = this;
	}

	public void SetActiveId(int id){
		activeID = id;
		author.text = Backend.instaItems[id].author;
		date.text = Backend.instaItems[id].date;
		description.text = Backend.instaItems[id].description;
		image.mainTexture = null;
		StartCoroutine(LoadImage(Backend.instaItems[id].linkMedium));
	}

	IEnumerator LoadImage(string link){
		WWW imageRequest = new WWW(link);
		yield return imageRequest;

		if(!string.IsNullOrEmpty(imageRequest.error)){
			Debug.Log(imageRequest.error);
		} else {
			image.mainTexture = imageRequest.texture;
		}
	}
}
