using UnityEngine;

/// <summary>
/// One news article; image stays null until its link has loaded.
/// </summary>
public class NewsItem {

	public string date;
	public string headline;
	public string imageLink;
	public string text;
	public Texture2D image;
}
