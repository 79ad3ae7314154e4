using System;

// Points the game's web services (feedback upload, update info text) at the server this machine uses:
// the setting DOWNHILL_SERVICES_URL, else http://127.0.0.1:8787. The URL keeps its path and query.
public static class UrlResolver {
	private const string DefaultServer = "http://127.0.0.1:8787";

	public static string Resolve(string url) {
		string server = Environment.GetEnvironmentVariable("DOWNHILL_SERVICES_URL");
		// An empty variable counts as unset.
		Uri baseUri = new Uri(string.IsNullOrEmpty(server) ? DefaultServer : server);
		// url must be absolute, because new Uri throws UriFormatException on a relative string.
		// Its scheme, host and port are replaced. Because PathAndQuery begins with "/", any path
		// in the server setting is dropped too.
		return new Uri(baseUri, new Uri(url).PathAndQuery).ToString();
	}
}
