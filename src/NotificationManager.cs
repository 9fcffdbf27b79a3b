using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells the team when a side quest opens: timer id n belongs to side quest 18 + n.
/// </summary>
public class NotificationManager : MonoBehaviour {

	public static NotificationManager instance;

	Dictionary<int, float> timers = new Dictionary<int, float>();

	void Awake(){
		instance = this;
	}

	public void SetTimer(int id, float seconds){
		timers[id] = Time.time + seconds;
	}

	void Update(){
		foreach (int id in new List<int>(timers.Keys)){
			if (Time.time >= timers[id]){
				timers.Remove(id);
				EtceteraAndroid.showAlert("Ny sidequest", PanelQuests.instance.GetQuestName(18 + id) + " er nu åben.", "Ok");
			}
		}
	}
}
