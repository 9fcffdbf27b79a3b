using UnityEngine;

/// <summary>
/// Holds an inspector integer. The class has no behaviour of its own.
/// </summary>
public class AndroidSlideAdjuster : MonoBehaviour {

	
	public int number;
	// Use this for initialization
	void Start () {
	
	}
}
