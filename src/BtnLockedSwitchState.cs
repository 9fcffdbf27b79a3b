/*
 * Switches to newState on a release that is not a drag, but only after the current team is done;
 * Update re-checks that state every frame and shows or hides the lock to match.
 */
using UnityEngine;

public class BtnLockedSwitchState : MonoBehaviour {

	public StateMachine.State newState;
	
	public GameObject btnLock;

	void OnPress (bool isDown){
		if (!isDown && !UICamera.currentTouch.dragStarted){
			if (!btnLock.activeSelf){
				StateMachine.instance.SwitchState(newState, true);
			} else Debug.Log ("There's still quests unsolved.");
		}
	}
	
	void Update () {
		if (Backend.team != null && Backend.team.isDone){
			btnLock.SetActive (false);
		} else btnLock.SetActive (true);
	}
}
