// Stand-in for the Unity engine (not rebuilt): WWW and WWWForm. Real HTTP with .NET's HttpClient (which honours
// http_proxy); http(s) URLs go to the network, anything else is read as a local file. The result becomes visible
// on the main loop (Host.Post), as Unity completes a download between frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly StringBuilder m_Body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_Body.Length > 0) m_Body.Append('&');
			m_Body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
		}

		// A new table at each read, as in Unity: what a caller puts into it is not sent.
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Task.Run(() => Fetch(postData, headers));
		}

		// Unity keeps a cache of bundles by version; here the bundle is always downloaded.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			byte[] bytes = new byte[0];
			string error = null;
			Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
			try
			{
				if (m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						foreach (KeyValuePair<string, string> h in headers)
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					using (HttpResponseMessage res = await s_Client.SendAsync(req))
					{
						bytes = await res.Content.ReadAsByteArrayAsync();
						responseHeaders["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if ((int)res.StatusCode >= 400) error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				else
				{
					string path = m_Url;
					if (path.StartsWith("file://")) path = path.Substring(7);
					else if (path.StartsWith("file:")) path = path.Substring(5);
					bytes = File.ReadAllBytes(Uri.UnescapeDataString(path));
				}
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			Host.Post(() =>
			{
				m_Bytes = bytes;
				m_Error = error;
				m_ResponseHeaders = responseHeaders;
				m_Done = true;
			});
		}

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }

		// The downloaded bundle, named after its file (see AssetBundle: its assets are blank).
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Done && m_Error == null)
				{
					m_AssetBundle = AssetBundle.CreateFromMemoryImmediate(m_Bytes);
					m_AssetBundle.name = Path.GetFileNameWithoutExtension(m_Url.Split('?')[0]);
				}
				return m_AssetBundle;
			}
		}

		public void Dispose() { }
	}
}
