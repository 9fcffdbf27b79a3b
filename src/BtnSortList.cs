/*
 * Asks the score panel to sort by this button's pattern on release; every frame, the label is bold
 * while that pattern is active.
 */
using UnityEngine;

public class BtnSortList : MonoBehaviour {

	public int sortingPattern;
	public UILabel label;
	
	public Font regular;
	public Font bold;
	
	void OnPress (bool isDown) {
		if(!isDown){
			PanelScore.instance.SortListOfTeams(sortingPattern);
		}
	}
	
	void Update(){
		if(PanelScore.instance.sortingPattern == sortingPattern){
			label.trueTypeFont = bold;
		} else {
			label.trueTypeFont = regular;
		}
	}
}
