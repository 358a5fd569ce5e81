// Stand-in for the native in-app web view that WebViewWindow drives (a renderer, not rebuilt): the page is
// fetched for real with HttpClient so that ready/error and the net state follow the server's answer; nothing is
// drawn. Its outcome becomes visible on the engine's main loop.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public static class WebGUI
{
	static readonly HttpClient s_http = new HttpClient();
	static int s_load;       // which Init the current answer belongs to
	static bool s_ready, s_error;
	static int s_netState;
	static float s_timeout = 30f;

	public static void Init(string url, Rect rect)
	{
		int load = ++s_load;
		s_ready = s_error = false;
		s_netState = 0;
		Debug.Log("WebGUI open " + url);
		Task.Run(async () =>
		{
			int state;
			try
			{
				using (var cancel = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(s_timeout)))
				using (HttpResponseMessage res = await s_http.GetAsync(url, cancel.Token))
					state = (int)res.StatusCode;
			}
			catch (Exception) { state = -1; }
			Host.Post(() =>
			{
				if (load != s_load) return;
				s_netState = state;
				s_ready = state >= 200 && state < 300;
				s_error = !s_ready;
			});
		});
	}

	public static bool isReady() { return s_ready; }
	public static bool isError() { return s_error; }
	public static int getNetState() { return s_netState; }
	public static void setScroll(bool enable) { }
	public static void setSelfTimeout(float seconds) { s_timeout = seconds; }
	public static void removeURLCache() { }

	public static void Destroy()
	{
		++s_load;
		s_ready = s_error = false;
	}
}
