// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity is not on these machines): a real HTTP GET whose operation completes in the frame loop; with nothing listening it ends with a network error.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}

	public class UnityWebRequest
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly string m_Url;

		public bool isNetworkError { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		UnityWebRequest(string url)
		{
			m_Url = url;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri);
		}

		public AsyncOperation Send()
		{
			AsyncOperation operation = new AsyncOperation();
			Task fetch = Fetch();
			Action poll = null;
			poll = () =>
			{
				if (fetch.IsCompleted)
					operation.Complete();
				else
					Engine.Delay(0f, poll);
			};
			Engine.Delay(0f, poll);
			return operation;
		}

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.GetAsync(m_Url))
				{
					downloadHandler.text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode)
						error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.Message;
			}
		}
	}
}
