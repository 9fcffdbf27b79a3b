using UnityEngine;
using System.Collections;

/// <summary>
/// Holds what the app knows of the game. On start it validates the phone's team with the server:
/// team.validation goes from Validating to Success, Failed (the server said error) or Error (no answer).
/// </summary>
public class Backend : MonoBehaviour {

	public static Team team;
	public static Team[] teams;
	public static NewsItem[] news;
	public static InstaItem[] instaItems;
	public static int selectedTeam;

	public string teamId;

	void Start(){
		StartCoroutine(ValidateTeam());
	}

	IEnumerator ValidateTeam(){
		team = new Team();
		team.id = teamId;
		team.validation = State.Progress.Validating;

		WWWForm form = new WWWForm();
		form.AddField("teamid", teamId);
		form.AddField("token", Token.Md5Sum(teamId));

		WWW teamRequest = new WWW("http://game.example/app/team.aspx", form);
		yield return teamRequest;

		if (!string.IsNullOrEmpty(teamRequest.error)){
			Debug.Log("SERVER ERROR: " + teamRequest.error);
			team.validation = State.Progress.Error;
		} else if (teamRequest.text.StartsWith("error")){
			Debug.Log("SERVER ERROR: " + teamRequest.text);
			team.validation = State.Progress.Failed;
		} else {
			// name,color,school,city,score,progress
			string[] fields = teamRequest.text.Split(',');
			Team validated = new Team(fields[0], fields[1], fields[4], fields[2], fields[5]);
			validated.id = teamId;
			validated.city = fields[3];
			validated.validation = State.Progress.Success;
			team = validated;
		}
	}
}
