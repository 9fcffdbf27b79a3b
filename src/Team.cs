using UnityEngine;

/// <summary>
/// One team as the server sends it. The progress string holds one character a quest: 18 main
/// quests, then 6 side quests. '1'-'6' is done, '9' checked in, '8' checked in late, '0' not yet.
/// </summary>
public class Team {

	public string id;
	public string name;
	public Color color;
	public string school;
	public string city;
	public int score;
	public string progress = "";
	public State.Progress validation;

	public Team(){
	}

	public Team(string name, string color, string score, string school, string progress){
		int rgb = System.Convert.ToInt32(color, 16);
		this.name = name;
		this.color = new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
		this.score = System.Convert.ToInt32(score);
		this.school = school;
		this.progress = progress;
	}

	int MainQuestsDone {
		get {
			int done = 0;
			for (int i = 0; i < 18 && i < progress.Length; i++){
				if (progress[i] >= '1' && progress[i] <= '6') done++;
			}
			return done;
		}
	}

	/// <summary>
	/// The percentage of the 18 main quests that are done.
	/// </summary>
	public float completion {
		get { return MainQuestsDone * 100f / 18; }
	}

	public bool isDone {
		get { return MainQuestsDone == 18; }
	}
}
