/*
 * One row of the score list: SetUp fills its labels from the team at id, and a release that is not
 * a drag selects that team and opens the 3D game view.
 */
using UnityEngine;

public class ScorePrefab : MonoBehaviour {
	
	public UILabel headline;
	public UILabel subline;
	public UILabel score;
	public UILabel rank;
	
	public int id;
	
	public int ranking;
	
	public void SetUp(){
		headline.text = Backend.teams[id].name;
		subline.text = Backend.teams[id].school + " // " + Backend.teams[id].city;
		score.text = Backend.teams[id].score + ",-";
		// Pads the rank to three digits, so 7 becomes "007".
		rank.text = ranking.ToString().PadLeft(3, '0');
	}
	
	void OnPress (bool isDown) {
		if(!isDown && !UICamera.currentTouch.dragStarted){
			Backend.selectedTeam = id;
			
			StateMachine.instance.SwitchState(StateMachine.State.Game3D, true);
		}
	}
}
