/*
 * Asks the state machine to go back on any release, dragged or not.
 */
using UnityEngine;

public class BtnStateBack : MonoBehaviour {
	
	void OnPress (bool isDown) {
		if(!isDown){
			StateMachine.instance.Back();
		}
	}
}
