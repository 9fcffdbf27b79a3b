using UnityEngine;

/// <summary>
/// One entry of the quest list. It shows its quest's status and opens the quest info view.
/// </summary>
public class QuestElement : MonoBehaviour {

	public int id;

	public UILabel label;

	public UILabel infoName;
	public UILabel infoStatus;

	public void Locked(){
		label.text = "Låst";
	}

	public void UnLocked(){
		label.text = "Åben";
	}

	public void CheckedIn(){
		label.text = "Tilmeldt";
	}

	public void CheckedInLate(){
		label.text = "Tilmeldt for sent";
	}

	/// <summary>
	/// The grade is the quest's progress character: 2, 4 or 6 on time, 1, 3 or 5 late.
	/// </summary>
	public void Complete(char grade, bool isExtraQuest = false){
		if (isExtraQuest){
			label.text = "Gennemført";
		} else label.text = "Gennemført (" + grade + "/6)";
	}

	public void OpenQuestInfo(){
		infoName.text = PanelQuests.instance.GetQuestName(id);
		infoStatus.text = label.text;
		StateMachine.instance.SwitchState(StateMachine.State.GameQuestInfo, true);
	}
}
