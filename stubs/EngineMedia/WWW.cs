// Stand-in for Unity's WWW (and the UnityEngine.Networking namespace, which the scripts only name in a
// using): not the engine; only the members the game's scripts call.
// A WWW is a real HTTP GET with System.Net.Http on a background task, ended after
// 3 seconds of real time. isDone turns true when it ends; error is null on a 2xx answer,
// else the status ("404 Not Found") or the failure's message; text is the answer's body ("" on a
// failure). It is a CustomYieldInstruction, so a coroutine that yields it resumes once it is done.
// No server answers here, so calls end with an error. The env var UNITY_WWW_SERVER (a base URL) points every
// request at this machine: its scheme and host are replaced by that base, the path kept. A file:// base is a
// folder, as Unity's WWW reads file:// URLs: the file of the path's name is the answer (none: an error).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		string _error;
		byte[] body = new byte[0];

		public WWW(string url)
		{
			cancel.CancelAfter(TimeSpan.FromSeconds(3));
			Task.Run(() => Get(url));
		}

		async Task Get(string address)
		{
			try
			{
				string server = Environment.GetEnvironmentVariable("UNITY_WWW_SERVER");
				if (!string.IsNullOrEmpty(server)) address = server.TrimEnd('/') + new Uri(address).PathAndQuery;
				Uri uri = new Uri(address);
				if (uri.IsFile)
				{
					body = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				using (HttpResponseMessage answer = await client.GetAsync(address, cancel.Token).ConfigureAwait(false))
				{
					body = await answer.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
					if (!answer.IsSuccessStatusCode)
						_error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				_error = "Request timeout";
			}
			catch (Exception e)
			{
				_error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
				if (string.IsNullOrEmpty(_error)) _error = "Request failed";
			}
			finally
			{
				done = true;
			}
		}

		public bool isDone => done;

		public string error => done ? _error : null;

		public string text => done ? Encoding.UTF8.GetString(body) : "";

		public override bool keepWaiting => !done;

		public void Dispose()
		{
			try { cancel.Cancel(); } catch (ObjectDisposedException) { }
		}

		public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);

		public static string UnEscapeURL(string s) => s == null ? null : WebUtility.UrlDecode(s);
	}
}

namespace UnityEngine.Networking
{
	// Only the namespace is named by the scripts (a using); nothing in it is called.
	internal static class NamespacePlaceholder { }
}
