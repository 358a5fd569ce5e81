// Stand-in for UniWeb (the HTTP client asset for Unity, namespace HTTP; not rebuilt): HTTP.Request and its
// response, as Dorbetor.UniWebConnector uses them. The request is sent for real with .NET's HttpClient (which
// honours the http_proxy setting); its outcome becomes visible on the engine's main loop, as UniWeb reports on
// Unity's main thread. Its response stands from the sending, status 200 while the answer is on its way, and a time-out
// (its own, or the caller's giving up) leaves it so, as Dorbetor's RequestManager reads a time-out; a connection that
// fails has none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Request
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		public string method = "GET";
		public float timeout;   // seconds; none when 0 or less
		public readonly Headers headers = new Headers();

		readonly string uri;
		readonly byte[] bytes;
		float progress;

		public bool isDone { get; private set; }
		public Response response { get; private set; }
		public Exception exception { get; private set; }

		public float Progress { get { return isDone ? 1f : progress; } }

		public Request(string uri, WWWForm form)
		{
			method = "POST";
			this.uri = uri;
			bytes = form.data;
			foreach (KeyValuePair<string, string> h in form.headers) headers.Set(h.Key, h.Value);
		}

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = uri;
		}

		public void Send()
		{
			isDone = false;
			response = new Response(200, new byte[0]);
			exception = null;
			Task.Run(Run);
		}

		async Task Run()
		{
			Response res = null;
			Exception err = null;
			bool timedOut = false;
			using (var cancel = timeout > 0f ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
			{
				try
				{
					var msg = new HttpRequestMessage(new HttpMethod(method), uri);
					if (bytes != null) msg.Content = new ByteArrayContent(bytes);
					foreach (KeyValuePair<string, string> h in headers.All)
					{
						if (msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
						if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
						msg.Content.Headers.Remove(h.Key);
						msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					using (HttpResponseMessage r = await s_http.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
					using (Stream s = await r.Content.ReadAsStreamAsync(cancel.Token))
					using (var ms = new MemoryStream())
					{
						long total = r.Content.Headers.ContentLength ?? -1;
						var buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
						{
							ms.Write(buf, 0, n);
							if (total > 0) progress = Math.Min(1f, (float)ms.Length / total);
						}
						res = new Response((int)r.StatusCode, ms.ToArray());
					}
				}
				catch (OperationCanceledException) when (cancel.IsCancellationRequested)
				{
					err = new TimeoutException("Request timed out: " + uri);
					timedOut = true;
				}
				catch (Exception e)
				{
					err = e;
				}
			}
			Host.Post(() =>
			{
				if (!timedOut) response = res;
				exception = err;
				isDone = true;
			});
		}
	}

	public class Headers
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal IEnumerable<KeyValuePair<string, string>> All { get { return values; } }

		public void Set(string name, string value)
		{
			values[name] = value;
		}
	}

	public class Response
	{
		public readonly int status;
		public readonly byte[] Bytes;

		internal Response(int status, byte[] bytes)
		{
			this.status = status;
			Bytes = bytes;
		}
	}
}
