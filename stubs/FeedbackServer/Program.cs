// Stand-in for the game's feedback upload server and the host of its update text (not on these machines).
// Listens where DOWNHILL_SERVICES_URL points (else http://127.0.0.1:8787):
//   GET  /feedbackAPI/report.php   answers, so the game sees the server online
//   POST /feedbackAPI/report.php   takes a report (multipart form: category, description, userId, name, email,
//                                  systemInfo, optional screenshot file) and stores it in its own folder under
//                                  FeedbackReports/ (working directory); a report without a description is refused
//   GET  /downhill/updateinfo.txt  serves updateinfo.txt from beside the program
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

static class Program
{
	static readonly string[] Fields = { "category", "description", "userId", "name", "email", "systemInfo" };

	static void Main()
	{
		string url = Environment.GetEnvironmentVariable("DOWNHILL_SERVICES_URL");
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		WebApplication app = builder.Build();
		app.Urls.Add(string.IsNullOrEmpty(url) ? "http://127.0.0.1:8787" : url.TrimEnd('/'));
		app.MapGet("/feedbackAPI/report.php", context => context.Response.WriteAsync("feedback server ready"));
		app.MapPost("/feedbackAPI/report.php", StoreReport);
		app.MapGet("/downhill/updateinfo.txt", context => context.Response.WriteAsync(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "updateinfo.txt"))));
		app.Run();
	}

	static async Task StoreReport(HttpContext context)
	{
		IFormCollection form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
		if (form == null || string.IsNullOrWhiteSpace(form["description"]))
		{
			context.Response.StatusCode = StatusCodes.Status400BadRequest;
			await context.Response.WriteAsync("a report is a multipart form with a description");
			return;
		}

		string folder = Path.Combine("FeedbackReports", DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
		Directory.CreateDirectory(folder);
		StringBuilder text = new StringBuilder();
		foreach (string field in Fields)
			text.Append(field).Append(": ").Append(form[field].ToString()).Append('\n');
		File.WriteAllText(Path.Combine(folder, "report.txt"), text.ToString());
		IFormFile screenshot = form.Files.GetFile("screenshot");
		if (screenshot != null)
		{
			using (FileStream file = File.Create(Path.Combine(folder, Path.GetFileName(screenshot.FileName))))
				await screenshot.CopyToAsync(file);
		}
		Console.WriteLine("report stored in " + folder);
		await context.Response.WriteAsync("stored");
	}
}
