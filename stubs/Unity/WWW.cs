// Stand-in for UnityEngine.WWW (the engine is not here): a real HTTP POST through one shared HttpClient, sent in the
// background; the engine thread sees the result by polling isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<(string text, string error)> request;

		/// <summary>Posts the bytes to the url; Content-Type goes on the body, the other headers on the request.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			request = Task.Run(() => Send(url, postData, headers, cancel.Token));
		}

		static async Task<(string, string)> Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
		{
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData ?? new byte[0]) };
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
						else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage response = await client.SendAsync(message, token))
				{
					string body = await response.Content.ReadAsStringAsync(token);
					if (!response.IsSuccessStatusCode) return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
					return (body, null);
				}
			}
			catch (Exception e) { return ("", e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host"); }
		}

		public bool isDone => request.IsCompleted;
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? request.Result.error : null;
		public string text => isDone ? request.Result.text : "";

		/// <summary>Aborts the request if it is still under way.</summary>
		public void Dispose() { if (!isDone) cancel.Cancel(); }
	}
}
