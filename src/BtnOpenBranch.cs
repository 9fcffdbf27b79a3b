/*
 * On a release that is not a drag, shows only the branch object whose index equals branch, hides
 * the other three, then switches to newState.
 */
using UnityEngine;

public class BtnOpenBranch : MonoBehaviour {

	public StateMachine.State newState;
	public GameObject[] branches = new GameObject[4];
	public int branch;

	void OnPress (bool isDown){
		if (!isDown && !UICamera.currentTouch.dragStarted){
			// A branch value outside 0..3 hides all four objects.
			if (branch == 0){
				branches[0].SetActive (true);
			} else {
				branches[0].SetActive (false);
			}
			
			if (branch == 1){
				branches[1].SetActive (true);
			} else {
				branches[1].SetActive (false);
			}
			
			if (branch == 2){
				branches[2].SetActive (true);
			} else {
				branches[2].SetActive (false);
			}
			
			if (branch == 3){
				branches[3].SetActive (true);
			} else {
				branches[3].SetActive (false);
			}
			
			StateMachine.instance.SwitchState(newState, true);
		}
	}
}
