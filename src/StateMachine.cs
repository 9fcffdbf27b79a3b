using UnityEngine;

/// <summary>
/// Singleton navigation controller. Each section has one container that slides horizontally in
/// 640-unit steps, one step per state in the section.
/// </summary>
public class StateMachine : MonoBehaviour {
	
	public static StateMachine instance;
	
	public enum State{
		// STATES CONSIST OF A VIEW WHERE INTERACTION TAKES PLACE. NOT SEQUENTIAL - NAVIGATION IS DECLARED IN ".SwitchState()".
		// STATES ARE GROUPED IN SCREENS OF 'SEQUENCES' OF MAX 10 STATES. TRANSITION BETWEEN STATES IN THE SAME SCREEN IS NORMAL, 
		// INITIATED BY: "BtnSwitchState.cs".
		// TRANSITION BETWEEN DIFFERENT SCREENS IS HANDLED SEPERATELY BY A SCREEN-TRANSITION.
		// TO ADD NEW STATES PLEASE INSERT THEM BETWEEN MAX VALUE OF THEIR SEQUENTIAL GROUP. IE 31-39 
		// THIS ALLOWS TO USE COUNT (X/10) WITHIN THESE GROUPS TO REFERENCE A CERTAIN CONDITION.
		Start = 0,
		
		GalleryList = 10,
		GallerySingle = 11,
		
		NewsList = 20,
		NewsArticle = 22,
		
		BliveBranch = 30,
		BliveEducation = 31,
		BliveSchool = 32,
		
		GameTeam = 50,
		GameQuestList = 51,
		GameQuestInfo = 52,

		/// <summary>
		/// Game3D sits at 55 so it can be grouped with the game states; every state from 50 upward
		/// belongs to the game section.
		/// </summary>
		Game3D = 55,
		
		GameScoreList = 60,

		GameCamera = 70
	}
	public State currentState;
	
	public AnimationCurve curve;
	
	// BASE CONTROL CONTAINERS
	// THESE ARE USED TO NAVIGATE BETWEEN THE MAIN SECTIONS; GAME, BLIVE, NEWS, AND GALLERY.
	public Transform ContIntro;
	public Transform ContGame;
	public Transform ContNews;
	public Transform ContGallery;
	public Transform ContBlive;
	public Transform ContMenu;
	public Transform ContArrow;
	
	public TweenAlpha ContBG;
	
	// VIEWS ARE USED TO STORE A CERTAIN PANEL. WHERE INTERACTION HAPPENS.
	public UIPanel ViewStart;
	
	public UIPanel ViewGalleryList;
	public UIPanel ViewGallerySingle;
	
	public UIPanel ViewNewsList;
	public UIPanel ViewNewsArticle;
	
	public UIPanel ViewBliveBranch;
	public UIPanel ViewBliveEducation;
	public UIPanel ViewBliveSchool;
	
	public UIPanel ViewGameTeam;
	
	public UIPanel ViewGameQuestList;
	public UIPanel ViewGameQuestInfo;
	
	public UIPanel ViewGame3D;	

	public UIPanel ViewGameScoreList;

	public UIPanel ViewGameCamera;
	
	/// <summary>
	/// The static instance is set in Awake, so buttons may call it from Start or later.
	/// </summary>
	void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Maps each state to its parent view. Back always passes isForward false. Game3D, score list
	/// and camera all return to GameTeam and skip the quest views.
	/// </summary>
	public void Back(){
		switch(currentState){
		case State.Start:
			Debug.Log("ERROR: Already at start!");
			break;
		case State.GalleryList:
			SwitchState(State.Start, false);
			break;
		case State.GallerySingle:
			SwitchState(State.GalleryList, false);
			break;
		case State.NewsList:
			SwitchState(State.Start, false);
			break;
		case State.NewsArticle:
			SwitchState(State.NewsList, false);
			break;		
		case State.BliveBranch:
			SwitchState(State.Start, false);
			break;
		case State.BliveEducation:
			SwitchState(State.BliveBranch, false);
			break;		
		case State.BliveSchool:
			SwitchState(State.BliveEducation, false);
			break;
		case State.GameTeam:
			SwitchState(State.Start, false);
			break;
		case State.GameQuestList:
			SwitchState(State.GameTeam, false);
			break;
		case State.GameQuestInfo:
			SwitchState(State.GameQuestList, false);
			break;
		case State.Game3D:
			SwitchState(State.GameTeam, false);
			break;
		case State.GameScoreList:
			SwitchState(State.GameTeam, false);
			break;
		case State.GameCamera:
			SwitchState(State.GameTeam, false);
			break;
		default:
			Debug.Log("ERROR: No possible back found for state: " + currentState.ToString() + ". Returning to home screen.");
			StateMachine.instance.SwitchState(StateMachine.State.Start, false);
			break;
		}
	}
	
	/// <summary>
	/// The state value picks the section. The section's containers are only swapped when the
	/// current state is outside that range, so moving within a section keeps the container live and
	/// only tweens its position.
	/// </summary>
	public void SwitchState(State newState, bool isForward = true){
		
		// IF SELECTING OTHER PART OF THE GROUP
		// WE NEED TO MOVE BETWEEN THESE BY DIFFERENT CONTAINER-ANCHORS
		
		// GALLERY (<10| and >9|)
		// NEWS (<20| and >19|)
		// BLIVE (<30| and >29|)
		// GAME (<50| and >19|)
		
		// FIRST ARG DEFINES THE MAIN IF-BLOCK, LAST ARG DEFINES THE CODE TO BE RUN IN IT.
		// OTHERWISE THE AMOUNT WOULD SUDDENLY GIVE TROUBLE IF EXPANDED.
		if((int)newState < 10){
			// Start is the only state below 10. Arriving from any section hides every section
			// container together with the menu and the arrow.
			if((int)currentState >= 10){
				ContIntro.gameObject.SetActive(true);
				ContGame.gameObject.SetActive(false);
				ContNews.gameObject.SetActive(false);
				ContGallery.gameObject.SetActive(false);
				ContBlive.gameObject.SetActive(false);
				ContMenu.gameObject.SetActive(false);
				ContArrow.gameObject.SetActive(false);
			}
		}
		else if((int)newState >= 10 && (int)newState <= 19){
			if((int)currentState < 10 || (int)currentState > 19){
				ContIntro.gameObject.SetActive(false);
				ContGame.gameObject.SetActive(false);
				ContNews.gameObject.SetActive(false);
				ContGallery.gameObject.SetActive(true);
				ContBlive.gameObject.SetActive(false);
				ContMenu.gameObject.SetActive(false);
				ContArrow.gameObject.SetActive(true);
			}
			switch(newState){
				case State.GalleryList:
					TweenPosition.Begin(ContGallery.gameObject, .35f, new Vector3(0, 0, 0)).animationCurve = curve;
					break;
				case State.GallerySingle:
					// Each view is 640 units wide. Index n inside a section tweens to x = -640*n,
					// for example the second view is at -640.
					TweenPosition.Begin(ContGallery.gameObject, .35f, new Vector3(-640, 0, 0)).animationCurve = curve;
					break;
			}
		}
		else if((int)newState >= 20 && (int)newState <= 29){
			if((int)currentState < 20 || (int)currentState > 29){
				ContIntro.gameObject.SetActive(false);
				ContGame.gameObject.SetActive(false);
				ContNews.gameObject.SetActive(true);
				ContGallery.gameObject.SetActive(false);
				ContBlive.gameObject.SetActive(false);
				ContMenu.gameObject.SetActive(false);
				ContArrow.gameObject.SetActive(true);
				
				// The news panel is enabled only when entering the news section from outside it,
				// not when moving between the list and an article.
				PanelNews.instance.Enable ();
			}
			switch(newState){
				case State.NewsList:
					TweenPosition.Begin(ContNews.gameObject, .35f, new Vector3(0, 0, 0)).animationCurve = curve;
					break;
				case State.NewsArticle:
					TweenPosition.Begin(ContNews.gameObject, .35f, new Vector3(-640, 0, 0)).animationCurve = curve;
					break;
			}
		}
		else if((int)newState >= 30 && (int)newState <= 39){
			if((int)currentState < 30 || (int)currentState > 39){
				ContIntro.gameObject.SetActive(false);
				ContGame.gameObject.SetActive(false);
				ContNews.gameObject.SetActive(false);
				ContGallery.gameObject.SetActive(false);
				ContBlive.gameObject.SetActive(true);
				ContMenu.gameObject.SetActive(false);
				ContArrow.gameObject.SetActive(true);
			}
			switch(newState){
				case State.BliveBranch:
					TweenPosition.Begin(ContBlive.gameObject, .35f, new Vector3(0, 0, 0)).animationCurve = curve;
					break;
				case State.BliveEducation:
					TweenPosition.Begin(ContBlive.gameObject, .35f, new Vector3(-640, 0, 0)).animationCurve = curve;
					break;
				case State.BliveSchool:
					// BliveSchool is the third view in its section, so x = -1280.
					TweenPosition.Begin(ContBlive.gameObject, .35f, new Vector3(-1280, 0, 0)).animationCurve = curve;
					break;
			}
		}
		else if((int)newState >= 50){
			if((int)currentState < 50){
				ContIntro.gameObject.SetActive(false);
				ContGame.gameObject.SetActive(true);
				ContNews.gameObject.SetActive(false);
				ContGallery.gameObject.SetActive(false);
				ContBlive.gameObject.SetActive(false);
				ContMenu.gameObject.SetActive(true);
				ContArrow.gameObject.SetActive(true);
			}
			switch(newState){
				case State.GameTeam:
					PanelTeam.instance.Enable();
					TweenPosition.Begin(ContGame.gameObject, .35f, new Vector3(0, 0, 0)).animationCurve = curve;
					break;
				case State.GameQuestList:
					PanelQuests.instance.Enable();
					TweenPosition.Begin(ContGame.gameObject, .35f, new Vector3(-640, 0, 0)).animationCurve = curve;
					break;
				case State.GameQuestInfo:
					TweenPosition.Begin(ContGame.gameObject, .35f, new Vector3(-1280, 0, 0)).animationCurve = curve;
					break;
				case State.Game3D:
					// Repeated requests for Game3D do not enable the AR panel a second time.
					if(currentState != State.Game3D){
						PanelAR.instance.Enable();
					}
					TweenPosition.Begin(ContGame.gameObject, .35f, new Vector3(-1920, 0, 0)).animationCurve = curve;
					break;
				case State.GameScoreList:
					PanelScore.instance.Enable();
					// The game container offsets continue past the quest views: Game3D at -1920,
					// score list at -2560, camera at -3200.
					TweenPosition.Begin(ContGame.gameObject, .35f, new Vector3(-2560, 0, 0)).animationCurve = curve;
					break;
				case State.GameCamera:
					PanelQR.instance.Start();
					TweenPosition.Begin(ContGame.gameObject, .35f, new Vector3(-3200, 0, 0)).animationCurve = curve;
					break;
			}
			// The AR panel is ended only after the new view's setup has run, when leaving Game3D for
			// another game state; leaving it for another section is handled below.
			if(currentState == State.Game3D && newState != State.Game3D){
				PanelAR.instance.End();
			}
			else if((int)currentState / 10 == 2){
				PanelNews.instance.End ();
			}
			
			// The background tween plays forward only for Game3D and reverses for every other game
			// state.
			if(newState == State.Game3D){
				ContBG.PlayForward();
			}
			else{
				ContBG.PlayReverse();
			}
		}
		
		// Leaving Game3D for a section other than the game ends the AR panel and reverses the
		// background tween; leaving the news section ends the news panel.
		if((int)newState < 50){
			if(currentState == State.Game3D){
				PanelAR.instance.End();
				ContBG.PlayReverse();
			}
			else if((int)currentState / 10 == 2 && (int)newState / 10 != 2){
				PanelNews.instance.End();
			}
		}
		
		// The current state must be updated last. The range checks above compare against the
		// previous state.
		currentState = newState;

	}
	
	
	/// <summary>
	/// Returns null for unmapped states. The log prints currentState, not the requested state.
	/// </summary>
	public UIPanel GetStateView(State state){
		switch(state){
		case State.Start:
			return ViewStart;
		case State.GalleryList:
			return ViewGalleryList;
		case State.GallerySingle:
			return ViewGallerySingle;
		case State.NewsList:
			return ViewNewsList;
		case State.NewsArticle:
			return ViewNewsArticle;
		case State.BliveBranch:
			return ViewBliveBranch;
		case State.BliveEducation:
			return ViewBliveEducation;
		case State.BliveSchool:
			return ViewBliveSchool;
			
		case State.GameTeam:
			return ViewGameTeam;
		case State.GameQuestList:
			return ViewGameQuestList;
		case State.GameQuestInfo:
			return ViewGameQuestInfo;
		case State.Game3D:
			return ViewGame3D;
			
		case State.GameScoreList:
			return ViewGameScoreList;
			
		case State.GameCamera:
			return ViewGameCamera;
			
		default:
			Debug.Log("ERROR: No possible View found for state: " + currentState.ToString());
			return null;
		}
	}
}
