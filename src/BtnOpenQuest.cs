/*
 * Passes a release that is not a drag on to the quest element's OpenQuestInfo.
 */
using UnityEngine;

public class BtnOpenQuest : MonoBehaviour {

	public QuestElement element;
	
	void OnPress (bool isDown) {
		if(!isDown && !UICamera.currentTouch.dragStarted){
			element.OpenQuestInfo();
		}
	}
}
