/*
 * On a release that is not a drag, switches state, then fills the image, headline, text and date
 * from the news entry at id.
 */
using UnityEngine;

public class BtnOpenNews : MonoBehaviour {

	
	public StateMachine.State newState;
	
	public int id;
	
	public UITexture image;
	public UILabel headline;
	public UILabel text;
	public UILabel date;
	
	void OnPress (bool isDown){
		if (!isDown && !UICamera.currentTouch.dragStarted){
			StateMachine.instance.SwitchState(newState, true);
		
			// id must be a valid index into Backend.news.
			image.mainTexture = Backend.news[id].image;
			headline.text = Backend.news[id].headline;
			text.text = Backend.news[id].text;
			date.text = Backend.news[id].date;
		}
	}
}
