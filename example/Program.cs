// The host's part, and no more: builds the objects that the app's scene holds, runs the frames and
// takes typed commands, one a line: "press NAME" and "wait N". The phone's team id is the argument.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program {

	/// <summary>
	/// Shared Font instances: Describe marks a label bold only when its trueTypeFont is this very
	/// bold object, the same one handed to the AR switch and the sort buttons.
	/// </summary>
	static readonly Font regular = new Font("Regular");
	static readonly Font bold = new Font("Bold");

	/// <summary>
	/// Needs exactly one argument; builds the scene, prints it, then takes one command per input
	/// line until input ends, printing the scene again after each press or wait.
	/// </summary>
	public static void Main(string[] args) {
		if (args.Length != 1) {
			Console.WriteLine("usage: Start TEAMID");
			return;
		}
		Build(args[0]);
		Console.WriteLine(Describe());
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Split with a limit of two keeps everything after the first space as the second word,
			// so "press BtnNews" gives the name BtnNews, while a lone "press" has one word and
			// falls to the usage line.
			string[] words = line.Trim().Split(' ', 2);
			if (words.Length == 2 && words[0] == "press") Press(words[1]);
			else if (words.Length == 2 && words[0] == "wait") Wait(int.Parse(words[1]));
			else {
				// Blank lines are ignored silently; any other unknown line prints the usage and,
				// through continue, skips the scene printout.
				if (line.Trim() != "") Console.WriteLine("commands: press NAME, wait N");
				continue;
			}
			Console.WriteLine(Describe());
		}
	}

	// Presses and releases the active button of that name, then runs frames until no web request is pending.
	public static void Press(string name) {
		// FirstOrDefault over tuples yields (null, null) when no name matches, so .button is null
		// instead of throwing; names may carry the #2 suffixes that Buttons adds.
		GameObject button = Buttons().FirstOrDefault(b => b.name == name).button;
		if (button == null) Console.WriteLine("no button " + name);
		else UICamera.Press(button);
		// Runs even after an unknown name, so pending requests still finish before the next
		// printout.
		EngineLoop.Settle();
	}

	/// <summary>
	/// Each frame advances Time.time by one second, so "wait 5" runs five frames and moves
	/// Time.time five higher for anything that compares against it in Update; Settle then runs
	/// zero-length frames until requests finish.
	/// </summary>
	public static void Wait(int seconds) {
		for (int i = 0; i < seconds; i++) EngineLoop.Frame(1);
		EngineLoop.Settle();
	}

	// The buttons that can be pressed now, in the current view, the menu and the arrow; where several share a name, the later ones get #2, #3...
	public static List<(string name, GameObject button)> Buttons() {
		var buttons = new List<(string, GameObject)>();
		var seen = new Dictionary<string, int>();
		StateMachine machine = StateMachine.instance;
		// View first, then ContMenu, then ContArrow; Active yields nothing for a container that is
		// switched off, so menu and arrow buttons appear only while those containers are active.
		var shown = Active(machine.GetStateView(machine.currentState).transform).Concat(Active(machine.ContMenu)).Concat(Active(machine.ContArrow));
		foreach (Transform t in shown) {
			// A button is any object with a component whose type declares a non-public instance
			// OnPress; with these flags a public OnPress would not be found.
			if (t.gameObject.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnPress", BindingFlags.Instance | BindingFlags.NonPublic) != null)) {
				// Counts each name as it goes: two news entries both named NewsEntry(Clone) come
				// out as NewsEntry(Clone) and NewsEntry(Clone)#2, in tree order.
				seen[t.name] = seen.TryGetValue(t.name, out int n) ? n + 1 : 1;
				buttons.Add((seen[t.name] == 1 ? t.name : t.name + "#" + seen[t.name], t.gameObject));
			}
		}
		return buttons;
	}

	/// <summary>
	/// Depth-first, parent before children; it checks only each object's own active flag and stops
	/// at an inactive one, skipping its whole subtree, but never checks the ancestors of t.
	/// </summary>
	static IEnumerable<Transform> Active(Transform t) {
		if (!t.gameObject.activeSelf) yield break;
		yield return t;
		foreach (Transform child in t)
			foreach (Transform active in Active(child)) yield return active;
	}

	// The current state, what its view shows, and the buttons that can be pressed now.
	public static string Describe() {
		// Output is the state name after ==, then the current view's tree with two more spaces per
		// level, then one line listing the button names.
		var text = new StringBuilder("== " + StateMachine.instance.currentState + "\n");
		Describe(StateMachine.instance.GetStateView(StateMachine.instance.currentState).transform, "  ", text);
		text.Append("buttons: " + string.Join(", ", Buttons().Select(b => b.name)));
		return text.ToString();
	}

	static void Describe(Transform t, string indent, StringBuilder text) {
		if (!t.gameObject.activeSelf) return;
		text.Append(indent + t.name);
		UILabel label = t.GetComponent<UILabel>();
		// Newlines in label text are written as \n so each object keeps one output line; the bold
		// mark compares font references, not names.
		if (label != null) text.Append(" \"" + label.text.Replace("\n", "\\n") + "\"" + (label.trueTypeFont == bold ? " (bold)" : ""));
		UITexture texture = t.GetComponent<UITexture>();
		// Shows only whether a texture is set, e.g. [no image] while InstagramSingle's download is
		// still pending.
		if (texture != null) text.Append(texture.mainTexture != null ? " [image]" : " [no image]");
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null) text.Append(" #" + Hex(sprite.color.r) + Hex(sprite.color.g) + Hex(sprite.color.b));
		text.Append("\n");
		foreach (Transform child in t) Describe(child, indent + "  ", text);
	}

	/// <summary>
	/// Scales a 0..1 channel to 0..255 and prints two uppercase hex digits: 1 gives 255, written
	/// FF, and 0 gives 00, so white prints as #FFFFFF.
	/// </summary>
	static string Hex(float channel) => Mathf.RoundToInt(channel * 255).ToString("X2");

	/// <summary>
	/// The new object is parented before its active flag is set; a null parent makes it a root, as
	/// with UI Root.
	/// </summary>
	static Transform Obj(string name, Transform parent, bool active = true) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go.transform;
	}

	/// <summary>
	/// AddComponent calls the component's Awake at once, so fields the caller sets afterwards are
	/// missing in Awake but present by Start, which waits for a frame.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new() {
		return Obj(name, parent).gameObject.AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent, string text = "") {
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static BtnSwitchState SwitchButton(string name, Transform parent, StateMachine.State state) {
		BtnSwitchState button = Add<BtnSwitchState>(name, parent);
		button.newState = state;
		return button;
	}

	// The scene: the state machine with its section containers and views, the panels, the buttons
	// wired to their targets, and the prefabs that the panels copy.
	public static void Build(string teamId) {
		// Clears the engine's object and coroutine lists and resets Time.time, so a second Build
		// starts from an empty scene instead of adding to the old one.
		EngineLoop.Reset();
		Transform uiRoot = Obj("UI Root", null);
		// Templates live under this inactive holder: Frame starts and updates only objects active
		// in the hierarchy, and Describe and Buttons skip them; each template itself stays active,
		// so its copies are active once placed under a shown parent.
		Transform prefabs = Obj("Prefabs", uiRoot, false);

		StateMachine machine = Add<StateMachine>("StateMachine", uiRoot);
		machine.curve = new AnimationCurve();
		// teamId is set after Awake but before Start, where Backend begins validating; Start runs
		// only in the first frame of the Settle at the end.
		Add<Backend>("Backend", uiRoot).teamId = teamId;
		Add<NotificationManager>("NotificationManager", uiRoot);
		machine.ContBG = Add<TweenAlpha>("ContBG", uiRoot);

		machine.ContIntro = Obj("ContIntro", uiRoot);
		// Only ContIntro starts active; the other sections, the menu and the arrow start hidden.
		machine.ContGallery = Obj("ContGallery", uiRoot, false);
		machine.ContNews = Obj("ContNews", uiRoot, false);
		machine.ContBlive = Obj("ContBlive", uiRoot, false);
		machine.ContGame = Obj("ContGame", uiRoot, false);
		machine.ContMenu = Obj("ContMenu", uiRoot, false);
		machine.ContArrow = Obj("ContArrow", uiRoot, false);

		// Each view is 640 units wide; a section's views stand side by side in its container.
		var views = new Dictionary<StateMachine.State, Transform>();
		foreach (StateMachine.State state in Enum.GetValues(typeof(StateMachine.State))) {
			// The state's number picks its section: below 10 intro, 10 to 19 gallery, 20 to 29
			// news, 30 to 39 Blive, 40 and up game; a value of 25 lands in ContNews.
			Transform container = (int)state < 10 ? machine.ContIntro : (int)state < 20 ? machine.ContGallery
				: (int)state < 30 ? machine.ContNews : (int)state < 40 ? machine.ContBlive : machine.ContGame;
			UIPanel view = Add<UIPanel>("View" + state, container);
			// childCount already includes the new view, so a container's first view sits at x =
			// 640·1 − 640 = 0, its second at 640, its third at 1280, in enum order.
			view.transform.localPosition = new Vector3(640 * container.childCount - 640, 0, 0);
			// Each State value needs a public StateMachine field named View plus the state's name;
			// GetField without flags finds public fields only, and a missing one gives null, so
			// SetValue would throw.
			typeof(StateMachine).GetField("View" + state).SetValue(machine, view);
			views[state] = view.transform;
		}

		Transform start = views[StateMachine.State.Start];
		SwitchButton("BtnGallery", start, StateMachine.State.GalleryList);
		SwitchButton("BtnNews", start, StateMachine.State.NewsList);
		SwitchButton("BtnBlive", start, StateMachine.State.BliveBranch);
		SwitchButton("BtnGame", start, StateMachine.State.GameTeam);
		// The back button and the four menu shortcuts sit in ContArrow and ContMenu, outside every
		// view, so they are listed whenever those containers are active.
		Add<BtnStateBack>("BtnBack", machine.ContArrow);
		SwitchButton("BtnMenuTeam", machine.ContMenu, StateMachine.State.GameTeam);
		SwitchButton("BtnMenuQuests", machine.ContMenu, StateMachine.State.GameQuestList);
		SwitchButton("BtnMenuScore", machine.ContMenu, StateMachine.State.GameScoreList);
		SwitchButton("BtnMenuCamera", machine.ContMenu, StateMachine.State.GameCamera);

		// Gallery
		InstagramFeed feed = Add<InstagramFeed>("InstagramFeed", views[StateMachine.State.GalleryList]);
		feed.listParent = Obj("Tiles", feed.transform);
		feed.tilePrefab = Obj("PictureTile", prefabs).gameObject;
		// The tile template's widget points at its own UITexture, so Instantiate remaps it and
		// each copy drives its own texture.
		BtnOpenPicture tile = feed.tilePrefab.AddComponent<BtnOpenPicture>();
		tile.widget = feed.tilePrefab.AddComponent<UITexture>();
		tile.isLarge = false;
		Transform gallerySingle = views[StateMachine.State.GallerySingle];
		InstagramSingle single = Add<InstagramSingle>("InstagramSingle", gallerySingle);
		single.image = Add<UITexture>("Image", gallerySingle);
		single.author = Label("Author", gallerySingle);
		single.date = Label("Date", gallerySingle);
		single.description = Label("Description", gallerySingle);
		Add<BtnNextImagePlease>("BtnPreviousImage", gallerySingle).goForward = false;
		Add<BtnNextImagePlease>("BtnNextImage", gallerySingle);

		// News
		Transform article = views[StateMachine.State.NewsArticle];
		PanelNews news = Add<PanelNews>("PanelNews", views[StateMachine.State.NewsList]);
		news.listParent = Obj("Entries", news.transform);
		news.elementPrefab = Obj("NewsEntry", prefabs).gameObject;
		news.elementPrefab.AddComponent<UILabel>();
		// The template's BtnOpenNews refers to the article view's image and labels, which lie
		// outside the template, so Instantiate keeps those references and every news entry fills
		// the same article widgets.
		BtnOpenNews openNews = news.elementPrefab.AddComponent<BtnOpenNews>();
		openNews.newState = StateMachine.State.NewsArticle;
		openNews.image = Add<UITexture>("Image", article);
		openNews.headline = Label("Headline", article);
		openNews.text = Label("Text", article);
		openNews.date = Label("Date", article);

		// Blive: four branches, each with its own educations, then the schools
		Transform education = views[StateMachine.State.BliveEducation];
		string[] branchNames = { "Natur", "Teknik", "Sundhed", "Kreativ" };
		var branches = new GameObject[4];
		// Builds four branch holders, all active, and one opener per branch in BliveBranch; every
		// opener shares the same branches array and keeps its own index, e.g. BtnBranchSundhed has
		// branch 2.
		for (int i = 0; i < 4; i++) {
			branches[i] = Obj("Branch" + branchNames[i], education).gameObject;
			Label("Educations", branches[i].transform, "Uddannelser inden for " + branchNames[i].ToLower());
			BtnOpenBranch open = Add<BtnOpenBranch>("BtnBranch" + branchNames[i], views[StateMachine.State.BliveBranch]);
			open.newState = StateMachine.State.BliveEducation;
			open.branch = i;
			open.branches = branches;
		}
		SwitchButton("BtnSchools", education, StateMachine.State.BliveSchool);
		Label("Schools", views[StateMachine.State.BliveSchool], "Skoler der tilbyder uddannelsen");
		Add<BtnOpenLink>("BtnSchoolLink", views[StateMachine.State.BliveSchool]).URL = "http://game.example/skoler";

		// Game: the team
		Transform teamView = views[StateMachine.State.GameTeam];
		PanelTeam team = Add<PanelTeam>("PanelTeam", teamView);
		// Two alternative holders: TeamActive, with the team's labels, colour and progress bar,
		// starts shown; TeamDeactive, with the no-team message, starts hidden.
		team.teamActive = Obj("TeamActive", teamView).gameObject;
		team.lbTeam = Label("LbTeam", team.teamActive.transform);
		team.lbSchool = Label("LbSchool", team.teamActive.transform);
		team.lbScore = Label("LbScore", team.teamActive.transform);
		team.lbProgress = Label("LbProgress", team.teamActive.transform);
		team.familieColor = Add<UISprite>("FamilieColor", team.teamActive.transform);
		team.familieProgress = Add<UIProgressBar>("FamilieProgress", team.teamActive.transform);
		team.teamDeactive = Obj("TeamDeactive", teamView, false).gameObject;
		Label("LbNoTeam", team.teamDeactive.transform, "Telefonen er ikke tilmeldt et hold");
		BtnLockedSwitchState finale = Add<BtnLockedSwitchState>("BtnFinale", teamView);
		finale.newState = StateMachine.State.GameScoreList;
		finale.btnLock = Add<UISprite>("Lock", finale.transform).gameObject;

		// Game: the quests, 18 main quests then 6 side quests
		Transform info = views[StateMachine.State.GameQuestInfo];
		// All 24 quest elements share these two info labels, so opening any quest overwrites the
		// same QuestName and QuestStatus.
		UILabel infoName = Label("QuestName", info);
		UILabel infoStatus = Label("QuestStatus", info);
		PanelQuests quests = Add<PanelQuests>("PanelQuests", views[StateMachine.State.GameQuestList]);
		quests.elements = new QuestElement[24];
		for (int i = 0; i < 24; i++) {
			// Indices 0 to 17 become Quest 1 to Quest 18, and 18 to 23 become Sidequest 1 to
			// Sidequest 6: i = 18 gives 18 − 17 = 1.
			quests.questNames[i] = i < 18 ? "Quest " + (i + 1) : "Sidequest " + (i - 17);
			QuestElement element = Add<QuestElement>("Quest" + (i + 1), quests.transform);
			element.id = i;
			element.label = element.gameObject.AddComponent<UILabel>();
			element.infoName = infoName;
			element.infoStatus = infoStatus;
			element.gameObject.AddComponent<BtnOpenQuest>().element = element;
			quests.elements[i] = element;
		}
		// The 72 strings cycle the star count 1, 2, 3: i = 0 gives "1 af 3 stjerner." and i = 5
		// gives "3 af 3 stjerner.".
		for (int i = 0; i < 72; i++) quests.questFeedback[i] = (i % 3 + 1) + " af 3 stjerner.";

		// Game: the house in 3D and AR, three floors of eight parts
		Transform view3D = views[StateMachine.State.Game3D];
		PanelAR ar = Add<PanelAR>("PanelAR", view3D);
		ar.house = Obj("House", view3D, false).gameObject;
		ar.layers = new GameObject[3];
		for (int i = 0; i < 24; i++) {
			// Every eighth index opens a new floor before its part is added: i = 8 makes Floor2,
			// and parts 9 to 16 go under it, so 24 parts fill three floors of eight.
			if (i % 8 == 0) ar.layers[i / 8] = Obj("Floor" + (i / 8 + 1), ar.house.transform).gameObject;
			ar.parts[i] = Obj("Part" + (i + 1), ar.layers[i / 8].transform).gameObject;
		}
		// Only the plain camera starts active; the house and the AR camera start hidden.
		ar.arCamera = Obj("ARCamera", view3D, false).gameObject;
		ar.plainCamera = Obj("Camera3D", view3D).gameObject;
		BtnSwitchAR switchAR = Add<BtnSwitchAR>("BtnSwitchAR", view3D);
		switchAR.normalFont = regular;
		switchAR.boldFont = bold;
		switchAR.lbOn = Label("LbOn", switchAR.transform, "AR");
		switchAR.lbOff = Label("LbOff", switchAR.transform, "3D");
		// The bold font marks the 3D label at the start, matching the AR camera being off.
		switchAR.lbOn.trueTypeFont = regular;
		switchAR.lbOff.trueTypeFont = bold;
		Add<BtnSwitchLayer>("BtnLayerUp", view3D);
		Add<BtnSwitchLayer>("BtnLayerDown", view3D).isUp = false;
		Add<BtnTakePicture>("BtnTakePicture", view3D);

		// Game: the score list
		Transform scoreView = views[StateMachine.State.GameScoreList];
		PanelScore score = Add<PanelScore>("PanelScore", scoreView);
		score.elements = new ScorePrefab[0];
		score.listParent = Obj("Entries", scoreView);
		score.elementPrefab = Obj("ScoreEntry", prefabs).gameObject;
		score.elementPrefab.AddComponent<UISprite>();
		// ScoreEntry's labels are its children, so Instantiate gives every copy its own rank,
		// headline, subline and score labels.
		ScorePrefab entry = score.elementPrefab.AddComponent<ScorePrefab>();
		entry.rank = Label("Rank", entry.transform);
		entry.headline = Label("Headline", entry.transform);
		entry.subline = Label("Subline", entry.transform);
		entry.score = Label("Score", entry.transform);
		string[] sortNames = { "BtnSortScore", "BtnSortName", "BtnSortSchool" };
		for (int i = 0; i < 3; i++) {
			BtnSortList sort = Add<BtnSortList>(sortNames[i], scoreView);
			// sortingPattern 0, 1 and 2 pair with the labels Point, Navn and Skole.
			sort.sortingPattern = i;
			sort.label = Label("Label", sort.transform, new[] { "Point", "Navn", "Skole" }[i]);
			sort.regular = regular;
			sort.bold = bold;
		}

		// Game: the camera
		PanelQR qr = Add<PanelQR>("PanelQR", views[StateMachine.State.GameCamera]);
		qr.lbResult = Label("Result", qr.transform);
		Add<BtnOpenScanner>("BtnScan", views[StateMachine.State.GameCamera]);

		// The first frame runs Start only for components under active objects, so Backend's
		// validation begins here while the feed in the hidden gallery waits; Settle returns once
		// no request is pending and nothing moved.
		EngineLoop.Settle();
	}
}
