// Stand-in for the game's server. It answers the app's /app/*.aspx requests from the data files
// beside it (teams.txt: id,name,color,school,city,score,progress; news.txt and instagram.txt: one
// item a line, fields split by '|'), keeps the teams in memory while it runs, and serves a blank
// placeholder PNG for every image. The app reaches it through the standard http_proxy setting.
using System.Security.Cryptography;
using System.Text;

public static class GameServer {
	public static WebApplication Create(string[] args) {
		var builder = WebApplication.CreateBuilder(args);
		builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		var app = builder.Build();

		string dir = AppContext.BaseDirectory;
		var teams = File.ReadAllLines(Path.Combine(dir, "teams.txt"))
			.Where(line => line.Trim() != "")
			.Select(line => line.Trim().Split(','))
			.ToDictionary(team => team[0]);
		byte[] blank = File.ReadAllBytes(Path.Combine(dir, "blank.png"));

		// A request is answered only when its token is the MD5 of the id sent with it.
		async Task<string> Answer(HttpRequest request, string idField, Func<IFormCollection, string[], string> answer) {
			var form = await request.ReadFormAsync();
			string id = form[idField];
			if (id == null || form["token"] != Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(id))))
				return "error: invalid token";
			lock (teams) {
				if (idField == "tokenid")
					return answer(form, null);
				return teams.TryGetValue(id, out var team) ? answer(form, team) : "error: unknown team";
			}
		}

		app.MapPost("/app/allteams.aspx", (HttpRequest request) => Answer(request, "tokenid", (form, _) =>
			string.Concat(teams.Values.Select(t => t[1] + "," + t[2] + "," + t[3] + "," + t[5] + "," + t[6] + ";"))));
		app.MapPost("/app/team.aspx", (HttpRequest request) => Answer(request, "teamid", (form, t) =>
			string.Join(",", t.Skip(1))));
		app.MapPost("/app/editstring.aspx", (HttpRequest request) => Answer(request, "teamid", (form, t) => {
			t[6] = form["score"];
			return "ok";
		}));
		app.MapGet("/app/news.aspx", () => File.ReadAllText(Path.Combine(dir, "news.txt")));
		app.MapGet("/app/instagram.aspx", () => File.ReadAllText(Path.Combine(dir, "instagram.txt")));
		app.MapGet("/img/{name}", (string name) => Results.File(blank, "image/png"));
		return app;
	}

	public static void Main(string[] args) {
		Create(args).Run();
	}
}
