/*
 * Switches to newState as a forward move when a press is released without dragging.
 */
using UnityEngine;

public class BtnSwitchState : MonoBehaviour {
	
	public StateMachine.State newState;

	void OnPress (bool isDown) {
		if(!isDown && !UICamera.currentTouch.dragStarted){
			StateMachine.instance.SwitchState(newState, true);
		}
	}
}
