using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game server stand-in on this machine for the whole run; the app reaches it through
// http_proxy, as with the README's start command.
public class ServerFixture : IDisposable {
	/// <summary>
	/// Port 0 lets the first Run bind any free port; Run then stores the real address here, so
	/// later restarts reuse the same port and the proxy setting stays valid.
	/// </summary>
	WebApplication server;
	string url = "http://127.0.0.1:0";

	public ServerFixture() {
		Run();
		// Set only after Run so the proxy holds the bound port rather than 0.
		Environment.SetEnvironmentVariable("http_proxy", url);
	}

	// Starts the server again at the same address, with the data files' teams.
	public void Run() {
		server = GameServer.Create(new[] { "--urls", url });
		// Blocks until the server listens, so a request made right after construction finds it up.
		server.StartAsync().Wait();
		url = server.Urls.First();
	}

	/// <summary>
	/// Also called mid-test to take the server down, after which Run brings it back at the same
	/// address.
	/// </summary>
	public void Dispose() => server.StopAsync().Wait();
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<ServerFixture> {
}

[Collection("app")]
public class AppTests : IDisposable {
	/// <summary>
	/// xUnit makes a new instance for every test, so this writer holds only the current test's
	/// console lines; Dispose restores the real console.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly ServerFixture server;

	public AppTests(ServerFixture server) {
		this.server = server;
		Console.SetOut(output);
	}

	public void Dispose() => Console.SetOut(console);

	/// <summary>
	/// Rebuilding first lets one test try several teams or paths from a fresh start, while output
	/// keeps collecting across them.
	/// </summary>
	static string Start(string team, params string[] presses) {
		Program.Build(team);
		foreach (string name in presses) Program.Press(name);
		return Program.Describe();
	}

	/// <summary>
	/// Supplies the scanned code as standard input before the scan button is pressed.
	/// </summary>
	static void Scan(string code) {
		Console.SetIn(new StringReader(code));
		Program.Press("BtnScan");
	}

	static StateMachine.State State => StateMachine.instance.currentState;

	[Fact]
	public void NavigationFollowsSectionsStepsAndBackMap() {
		Program.Build("1001");
		StateMachine m = StateMachine.instance;
		// Each step gives the press, the state it must reach, the one section container that must
		// be active and that container's x offset; the offsets are multiples of -640, the stub's
		// Screen.width.
		var walk = new (string press, StateMachine.State state, Transform container, float x)[] {
			("BtnGallery", StateMachine.State.GalleryList, m.ContGallery, 0), ("1", StateMachine.State.GallerySingle, m.ContGallery, -640),
			("BtnBack", StateMachine.State.GalleryList, m.ContGallery, 0), ("BtnBack", StateMachine.State.Start, m.ContIntro, 0),
			("BtnNews", StateMachine.State.NewsList, m.ContNews, 0), ("NewsEntry(Clone)", StateMachine.State.NewsArticle, m.ContNews, -640),
			("BtnBack", StateMachine.State.NewsList, m.ContNews, 0), ("BtnBack", StateMachine.State.Start, m.ContIntro, 0),
			("BtnBlive", StateMachine.State.BliveBranch, m.ContBlive, 0), ("BtnBranchNatur", StateMachine.State.BliveEducation, m.ContBlive, -640),
			("BtnSchools", StateMachine.State.BliveSchool, m.ContBlive, -1280), ("BtnBack", StateMachine.State.BliveEducation, m.ContBlive, -640),
			("BtnBack", StateMachine.State.BliveBranch, m.ContBlive, 0), ("BtnBack", StateMachine.State.Start, m.ContIntro, 0),
			("BtnGame", StateMachine.State.GameTeam, m.ContGame, 0), ("BtnMenuQuests", StateMachine.State.GameQuestList, m.ContGame, -640),
			("Quest1", StateMachine.State.GameQuestInfo, m.ContGame, -1280), ("BtnBack", StateMachine.State.GameQuestList, m.ContGame, -640),
			("BtnMenuScore", StateMachine.State.GameScoreList, m.ContGame, -2560), ("ScoreEntry(Clone)", StateMachine.State.Game3D, m.ContGame, -1920),
			("BtnBack", StateMachine.State.GameTeam, m.ContGame, 0), ("BtnMenuCamera", StateMachine.State.GameCamera, m.ContGame, -3200),
			("BtnBack", StateMachine.State.GameTeam, m.ContGame, 0), ("BtnBack", StateMachine.State.Start, m.ContIntro, 0),
		};
		Transform[] sections = { m.ContIntro, m.ContGallery, m.ContNews, m.ContBlive, m.ContGame };
		foreach (var step in walk) {
			Program.Press(step.press);
			Assert.Equal(step.state, State);
			// Exactly one of the five sections may be active after each press.
			Assert.Equal(new[] { step.container }, sections.Where(s => s.gameObject.activeSelf));
			Assert.Equal(step.x, step.container.localPosition.x);
			// Relies on the enum order: every game state is declared from GameTeam on, and only
			// those show the menu.
			Assert.Equal(step.state >= StateMachine.State.GameTeam, m.ContMenu.gameObject.activeSelf);
			Assert.Equal(step.state != StateMachine.State.Start, m.ContArrow.gameObject.activeSelf);
		}
		// Back at Start keeps the state and only logs an error.
		m.Back();
		Assert.Equal(StateMachine.State.Start, State);
		Assert.Contains("ERROR: Already at start!", output.ToString());
	}

	[Fact]
	public void BranchShowsOnlyTheChosenOneAndLinkOpens() {
		Start("1001", "BtnBlive", "BtnBranchSundhed");
		Assert.Equal(StateMachine.State.BliveEducation, State);
		// Of the four Branch children, only the third stays active after BtnBranchSundhed.
		Assert.Equal(new[] { false, false, true, false }, StateMachine.instance.ViewBliveEducation.transform.Cast<Transform>().Where(t => t.name.StartsWith("Branch")).Select(t => t.gameObject.activeSelf));
		Start("1001", "BtnBlive", "BtnBranchTeknik", "BtnSchools", "BtnSchoolLink");
		Assert.Contains("OPEN URL: http://game.example/skoler", output.ToString());
	}

	[Fact]
	public void TakePictureWritesScreenshotAndAlerts() {
		string path = Application.persistentDataPath + "/Screenshot.png";
		File.Delete(path);
		Start("1004", "BtnGame", "BtnMenuScore", "ScoreEntry(Clone)", "BtnTakePicture");
		// 0x89 is the first byte of the PNG signature; the stub writes the capture only at end of
		// frame, so this also checks that the press ran the frame to its end.
		Assert.Equal(0x89, File.ReadAllBytes(path)[0]);
		Assert.Contains("SAVE TO GALLERY: " + path, output.ToString());
		Assert.Contains("ALERT Foto:", output.ToString());
	}

	[Fact]
	public void GuiRectsFlipAgainstScreenHeightAndMouseIsTested() {
		Screen.height = 800;
		// With a screen height of 800, y = 800 - 100 - 50 = 650; GetScreenRect maps it back to
		// 100.
		Rect gui = JGUI.GetGUIRect(new Rect(10, 100, 20, 50));
		Assert.Equal(650, gui.y);
		Assert.Equal(100, JGUI.GetScreenRect(gui).y);
		Input.mousePosition = new Vector3(15, 120, 0);
		// The rect spans y 100 to 150, so a mouse y of 120 is inside and 160 is not.
		Assert.True(JGUI.RectContainsMouse(new Rect(10, 100, 20, 50)));
		Input.mousePosition = new Vector3(15, 160, 0);
		Assert.False(JGUI.RectContainsMouse(new Rect(10, 100, 20, 50)));
	}

	[Fact]
	public void LockedButtonOpensOnlyForTeamWithAllMainQuestsDone() {
		// Team 1001 still has open main quests, so BtnFinale leaves the state at GameTeam; team
		// 1004 has all of them done and is let through to the score list.
		Start("1001", "BtnGame", "BtnFinale");
		Assert.Equal(StateMachine.State.GameTeam, State);
		Assert.Contains("There's still quests unsolved.", output.ToString());
		Start("1004", "BtnGame", "BtnFinale");
		Assert.Equal(StateMachine.State.GameScoreList, State);
	}

	[Fact]
	public void TeamViewShowsKnownTeamAndDeactivatesUnknown() {
		string view = Start("1004", "BtnGame");
		Assert.Contains("LbTeam \"FALKENE\"\n      LbSchool \"Kildeskolen // København\"\n      LbScore \"21000,- kr\"\n"
			+ "      LbProgress \"100 %\"\n      FamilieColor #F1C40F", view);
		Start("9999", "BtnGame");
		// global:: is needed because the State property above hides the top-level State type.
		Assert.Equal(global::State.Progress.Failed, Backend.team.validation);
		Assert.True(PanelTeam.instance.teamDeactive.activeSelf);
		Assert.False(PanelTeam.instance.teamActive.activeSelf);
	}

	/// <summary>
	/// Reads the rank label and headline of each score row in list order.
	/// </summary>
	static string[] Column() => PanelScore.instance.elements.Select(e => e.rank.text + " " + e.headline.text).ToArray();

	[Fact]
	public void ScoreListSortsRanksAndOpensTheTappedTeam() {
		Start("1001", "BtnGame", "BtnMenuScore");
		Assert.Equal(new[] { "001 Falkene", "002 Bjørnene", "003 Ulvene", "004 Ravnene", "005 Mågerne" }, Column());
		Program.Press("BtnSortName");
		// Sorting by name keeps each team's own rank label.
		Assert.Equal(new[] { "002 Bjørnene", "001 Falkene", "005 Mågerne", "004 Ravnene", "003 Ulvene" }, Column());
		Assert.Contains("BtnSortName\n      Label \"Navn\" (bold)", Program.Describe());
		Program.Press("BtnSortSchool");
		Assert.Equal(new[] { "001 Falkene", "005 Mågerne", "003 Ulvene", "004 Ravnene", "002 Bjørnene" }, Column());
		// "#4" picks the fourth clone in list order: after sorting by school that is Ravnene,
		// which the last assert confirms.
		Program.Press("ScoreEntry(Clone)#4");
		Assert.Equal(StateMachine.State.Game3D, State);
		Assert.Equal("Ravnene", Backend.teams[Backend.selectedTeam].name);
	}

	[Fact]
	public void InvalidTeamListIsRefused() {
		Program.Build("1001");
		// The rejected list leaves the rows unbuilt; entering the score list again rebuilds all
		// five from the server's teams.
		PanelScore.instance.GenerateList("Holdet,FF0000,Skolen;");
		Assert.Contains("ERROR! Teams list is invalid!", output.ToString());
		Assert.Null(PanelScore.instance.elements[0]);
		Program.Press("BtnGame");
		Program.Press("BtnMenuScore");
		Assert.Equal(5, PanelScore.instance.elements.Length);
	}

	[Fact]
	public void ServerRefusesWrongTokenAndUnknownTeam() {
		var form = new WWWForm();
		form.AddField("tokenid", "123");
		// The token is the digest of 124 while the id is 123, so the server must refuse it; the
		// second request carries a matching token for a team id the server does not know.
		form.AddField("token", Token.Md5Sum("124"));
		var refused = new WWW("http://game.example/app/allteams.aspx", form);
		form = new WWWForm();
		form.AddField("teamid", "1");
		form.AddField("token", Token.Md5Sum("1"));
		var unknown = new WWW("http://game.example/app/team.aspx", form);
		while (!refused.isDone || !unknown.isDone) System.Threading.Thread.Sleep(5);
		Assert.StartsWith("error", refused.text);
		Assert.StartsWith("error", unknown.text);
		// Pins Md5Sum to the standard lowercase hex MD5 digest.
		Assert.Equal("c4ca4238a0b923820dcc509a6f75849b", Token.Md5Sum("1"));
	}

	[Fact]
	public void CompletionAndDoneFollowTheMainQuests() {
		// The 24 progress digits are read here as 18 main quests then 6 side quests: 6 of the
		// first 18 digits are nonzero, giving 100 / 3 percent.
		var team = new Team("Holdet", "FF8000", "10", "Skolen", "246135000000000000111111");
		Assert.Equal(new Color(1, 128 / 255f, 0), team.color);
		Assert.Equal(10, team.score);
		Assert.Equal(100f / 3, team.completion, 3);
		Assert.False(team.isDone);
		team.progress = "246135246135246135000000";
		Assert.True(team.isDone);
		// A 9 among the main quests, unlike the graded digits 1 to 6, does not count as done.
		team.progress = "246135246135246139111111";
		Assert.False(team.isDone);
	}

	[Fact]
	public void QuestListShowsStatusesByGroupAndOpensInfo() {
		string view = Start("1002", "BtnGame", "BtnMenuQuests");
		Assert.Contains("Quest3 \"Gennemført (6/6)\"\n      Quest4 \"Åben\"", view);
		Assert.Contains("Quest7 \"Låst\"", view);
		Program.Press("Quest4");
		Assert.Equal(StateMachine.State.GameQuestInfo, State);
		Assert.Contains("QuestName \"Quest 4\"\n    QuestStatus \"Åben\"", Program.Describe());

		Backend.team.progress = "998800000000000000190000";
		PanelQuests.instance.Enable();
		var labels = PanelQuests.instance.elements.Select(e => e.label.text).ToArray();
		// Reads the labels for quests 1 to 5, whose digits are 9, 8, 8, 0, 0: 9 shows as checked
		// in, 8 as checked in late, 0 as open; among the side quests at 17 to 20, the digits 0, 1,
		// 9, 0 give locked, done, open, locked.
		Assert.Equal(new[] { "Tilmeldt", "Tilmeldt for sent", "Tilmeldt for sent", "Åben", "Åben" }, labels.Skip(1).Take(5));
		Assert.Equal(new[] { "Låst", "Gennemført", "Åben", "Låst" }, labels.Skip(17).Take(4));
	}

	[Fact]
	public void ScanningPostsProgressAndNotifiesSideQuest() {
		Start("1005", "BtnGame", "BtnMenuCamera");
		Scan("EUDQsey483");
		Assert.Contains("tilmeldt questen. Held og lykke", PanelQR.instance.lbResult.text);
		Scan("EUDQwht279");
		Assert.Contains("tilmeldt questen forsent", PanelQR.instance.lbResult.text);
		Scan("EUDQnnb771");
		Assert.Equal("Quest 1\n\n3 af 3 stjerner.", PanelQR.instance.lbResult.text);
		Scan("EUDQdir561");
		Scan("EUDQguw391");
		Assert.Contains("udløst et lille ekstra element", PanelQR.instance.lbResult.text);
		Scan("EUDQnope");
		Assert.StartsWith("FEJL KODE", PanelQR.instance.lbResult.text);
		Assert.DoesNotContain("ALERT Ny sidequest", output.ToString());
		// The side-quest alert comes only after a delay, so it must be absent before this wait and
		// present after it.
		Program.Wait(4800);
		Assert.Contains("ALERT Ny sidequest: Sidequest 1 er nu åben.", output.ToString());
		Program.Press("BtnMenuScore");
		Assert.Equal("680000900000000000100000", Backend.teams.Single(t => t.name == "Mågerne").progress);
	}

	[Fact]
	public void FailedUploadPutsTheScanBack() {
		Start("1003", "BtnGame", "BtnMenuCamera");
		// Stopping the server makes the scan's upload fail; the app must alert and put the
		// progress string back to all zeros, and the same code must then work once the server runs
		// again.
		server.Dispose();
		Scan("EUDQsey483");
		server.Run();
		Assert.Contains("ALERT Hovsa...", output.ToString());
		Assert.Equal(new string('0', 24), Backend.team.progress);
		Scan("EUDQsey483");
		Assert.Contains("tilmeldt questen. Held og lykke", PanelQR.instance.lbResult.text);
	}

	[Fact]
	public void UpdateStringGradesChecksInAndUnlocks() {
		Program.Build("1003");
		PanelQuests quests = PanelQuests.instance;
		// Each error case follows from one digit: quest 2 is 0 (not checked in), quest 3 is 4
		// (already graded), quest 0 is 9 (already checked in), and side quest 19 is 0 (not
		// unlocked).
		Backend.team = new Team { id = "test", progress = "980400000900000900000000" };
		Assert.StartsWith("FEJL \n\nJeres team er ikke tilmeldt", quests.UpdateString(2, 1));
		Assert.StartsWith("FEJL \n\nJeres team har allerede fået point", quests.UpdateString(3, 1));
		Assert.StartsWith("FEJL \n\nJeres Team har allerede tilmeldt", quests.UpdateString(0, 9));
		Assert.StartsWith("FEJL \n\nJeres Team har allerede fuldført", quests.UpdateString(3, 8));
		Assert.StartsWith("Sidequest 2\n\nI har endnu ikke lukket op", quests.UpdateString(19, 1));
		quests.UpdateString(0, 3);
		quests.UpdateString(1, 2);
		quests.UpdateString(9, 1);
		quests.UpdateString(15, 3);
		// A check-in digit 9 graded g becomes 2g (9 with 3 gives 6, 9 with 1 gives 2); the late
		// digit 8 graded 2 becomes 3.
		Assert.Equal("630400000200000600000000", Backend.team.progress);
		quests.UpdateString(2, 9);
		quests.UpdateString(10, 9);
		quests.UpdateString(10, 1);
		quests.UpdateString(7, 8);
		// A code of 9 or 8 on an open quest checks it in; side quests 18 and 19 are now 9, which
		// is why quest 19 can then be completed once.
		Assert.Equal("639400080220000600990000", Backend.team.progress);
		Assert.StartsWith("Sidequest 2\n\nTillykke", quests.UpdateString(19, 1));
		Assert.StartsWith("Sidequest 2\n\nI har allerede fået point", quests.UpdateString(19, 1));
		quests.UpdateString(2, 3);
		quests.UpdateString(4, 9);
		quests.UpdateString(4, 2);
		// Grading quest 4 also set side quest 21 from 0 to 9.
		Assert.Equal("636440080220000600910900", Backend.team.progress);
		Backend.team.progress = "000090000000000000000000";
		quests.UpdateString(4, 3);
		Assert.Equal('9', Backend.team.progress[22]);
	}

	[Fact]
	public void NewsListsArticlesOpensOneAndEndRemovesThem() {
		string view = Start("1001", "BtnNews");
		Assert.Contains("NewsEntry(Clone) \"Spillet er i gang\"\n        NewsEntry(Clone) \"Nye sidequests\"", view);
		view = Start("1001", "BtnNews", "NewsEntry(Clone)#2");
		Assert.Contains("Image [image]\n    Headline \"Nye sidequests\"\n    Text \"Tre nye sidequests venter", view);
		Assert.Contains("Date \"8. december\"", view);
		Program.Press("BtnBack");
		PanelNews.instance.End();
		// End removes every news row from the list.
		Assert.Equal(0, PanelNews.instance.listParent.childCount);
	}

	[Fact]
	public void GalleryLoadsTilesOpensPictureAndStepsWithinEnds() {
		Start("1001", "BtnGallery");
		Assert.All(InstagramFeed.instance.elements, tile => Assert.NotNull(tile.widget.mainTexture));
		string view = Start("1001", "BtnGallery", "1");
		Assert.Contains("Image [image]\n    Author \"ravnene\"\n    Date \"3. december\"\n    Description \"Bål i regnvejr\"", view);
		// Stepping stops at the ends: activeID stays at 2 going forward and at 0 going back.
		var steps = new[] { ("BtnNextImage", 2), ("BtnNextImage", 2), ("BtnPreviousImage", 1), ("BtnPreviousImage", 0), ("BtnPreviousImage", 0) };
		foreach (var (press, id) in steps) {
			Program.Press(press);
			Assert.Equal(id, InstagramSingle.instance.activeID);
		}
		Assert.Equal("ulvene", InstagramSingle.instance.author.text);
	}

	/// <summary>
	/// Names the house parts that are really shown, active in the whole hierarchy.
	/// </summary>
	static string[] Parts() => PanelAR.instance.parts.Where(p => p.activeInHierarchy).Select(p => p.name).ToArray();

	[Fact]
	public void HouseShowsTeamsPartsSwitchesArAndLayers() {
		Start("1001", "BtnGame", "BtnMenuScore", "ScoreEntry(Clone)");
		// Team 1001's house shows parts 1 to 19, 21 and 22; the fourth score row shows only 1 to
		// 3.
		Assert.Equal(Enumerable.Range(1, 19).Append(21).Append(22).Select(i => "Part" + i), Parts());
		Program.Press("BtnBack");
		Program.Press("BtnMenuScore");
		Program.Press("ScoreEntry(Clone)#4");
		Assert.Equal(new[] { "Part1", "Part2", "Part3" }, Parts());
		Program.Press("BtnSwitchAR");
		Assert.True(PanelAR.instance.arCamera.activeSelf);
		Assert.False(PanelAR.instance.plainCamera.activeSelf);
		Assert.Contains("LbOn \"AR\" (bold)\n      LbOff \"3D\"\n", Program.Describe());
		Program.Press("BtnLayerUp");
		Assert.Equal(2, PanelAR.instance.layer);
		foreach (string press in new[] { "BtnLayerDown", "BtnLayerDown", "BtnLayerDown" }) Program.Press(press);
		// Layer 2 stepped down three times stops at the lowest, leaving only the first layer
		// active.
		Assert.Equal(new[] { true, false, false }, PanelAR.instance.layers.Select(l => l.activeSelf));
		// Leaving by Back, and also jumping straight to Start, must hide the house, turn AR off
		// and reset the background to its start value.
		Program.Press("BtnBack");
		Assert.False(PanelAR.instance.house.activeSelf);
		Assert.False(PanelAR.instance.arEnabled);
		Assert.False(PanelAR.instance.arCamera.activeSelf);
		Program.Press("BtnMenuScore");
		Program.Press("ScoreEntry(Clone)");
		Program.Press("BtnSwitchAR");
		StateMachine.instance.SwitchState(StateMachine.State.Start);
		Assert.False(PanelAR.instance.house.activeSelf);
		Assert.False(PanelAR.instance.arEnabled);
		Assert.Equal(StateMachine.instance.ContBG.from, StateMachine.instance.ContBG.value);
	}
}
