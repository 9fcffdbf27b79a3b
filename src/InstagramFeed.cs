using UnityEngine;
using System.Collections;

/// <summary>
/// The gallery list: on start it fetches the pictures and builds one tile each, named by its index
/// so that BtnOpenPicture can read its id.
/// </summary>
public class InstagramFeed : MonoBehaviour {

	public static InstagramFeed instance;

	public Transform listParent;
	public GameObject tilePrefab;

	public BtnOpenPicture[] elements = new BtnOpenPicture[0];

	void Awake(){
		instance = this;
	}

	void Start(){
		StartCoroutine(FetchFeed());
	}

	public IEnumerator FetchFeed(){
		WWW feedRequest = new WWW("http://game.example/app/instagram.aspx");
		yield return feedRequest;

		if(!string.IsNullOrEmpty(feedRequest.error)){
			Debug.Log("SERVER ERROR: " + feedRequest.error);
			yield break;
		}

		// One picture a line: small link|medium link|author|date|description
		string[] lines = feedRequest.text.Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		Backend.instaItems = new InstaItem[lines.Length];
		elements = new BtnOpenPicture[lines.Length];

		for(int i = 0; i < lines.Length; i++){
			string[] fields = lines[i].Trim().Split('|');
			InstaItem item = new InstaItem();
			item.linkSmall = fields[0];
			item.linkMedium = fields[1];
			item.author = fields[2];
			item.date = fields[3];
			item.description = fields[4];
			Backend.instaItems[i] = item;

			Transform t = ((GameObject)Instantiate(tilePrefab)).transform;
			t.name = "" + i;
			t.parent = listParent;
			t.localPosition = new Vector3((i % 3) * 213, (i / 3) * -213, 0);
			elements[i] = t.gameObject.GetComponent<BtnOpenPicture>();
		}
	}
}
