/*
 * Moves the single-image view one entry forward or back when a press is released without dragging.
 */
using UnityEngine;

public class BtnNextImagePlease : MonoBehaviour
{

	public bool goForward = true;
	
	void OnPress (bool isDown) {
		if(!isDown && !UICamera.currentTouch.dragStarted){
			// The clamp stops at both ends of the feed, so going back from id 0 stays at 0.
			if (goForward)
				InstagramSingle.instance.SetActiveId(Mathf.Clamp(InstagramSingle.instance.activeID + 1, 0, (InstagramFeed.instance.elements.Length - 1)));
			else
				InstagramSingle.instance.SetActiveId(Mathf.Clamp(InstagramSingle.instance.activeID - 1, 0, (InstagramFeed.instance.elements.Length - 1)));
		}
	}
}
