// The server stand-in (stubs/GameServer) as its own process, started at the first HTTP call of the test run on a
// free port with its player store in a temp folder. Every HTTP call of the tests goes to it, as the Player's
// --server setting sends them (HttpClient.DefaultProxy), so no test reaches the hosts compiled into Boot.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

static class GameServerProcess
{
	static readonly object s_startLock = new object();
	static readonly List<string> s_log = new List<string>();
	static Uri s_uri;

	/// <summary>The next call whose path holds this text gets no answer, as when the network drops.</summary>
	public static volatile string DropNext;

	/// <summary>The next call whose path holds this text is answered 503, as a server under maintenance answers.</summary>
	public static volatile string MaintenanceNext;

	/// <summary>The next call whose path holds a key is answered that many seconds late, as over a slow network.</summary>
	public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, double> SlowNext = new System.Collections.Concurrent.ConcurrentDictionary<string, double>();

	[ModuleInitializer]
	internal static void PointHttp()
	{
		HttpClient.DefaultProxy = new Proxy();
	}

	sealed class Proxy : IWebProxy
	{
		public ICredentials Credentials { get; set; }
		public Uri GetProxy(Uri destination)
		{
			foreach (string slow in SlowNext.Keys)
				if (destination.AbsolutePath.Contains(slow) && SlowNext.TryRemove(slow, out double seconds)) return Late(seconds);
			string drop = DropNext, busy = MaintenanceNext;
			if (busy != null && destination.AbsolutePath.Contains(busy))
			{
				MaintenanceNext = null;
				return s_maintenance.Value;
			}
			if (drop == null || !destination.AbsolutePath.Contains(drop)) return Uri;
			DropNext = null;
			return new Uri("http://127.0.0.1:1/");   // nothing listens there
		}
		public bool IsBypassed(Uri host) { return false; }
	}

	// A listener that reads a request and answers 503.
	static readonly Lazy<Uri> s_maintenance = new Lazy<Uri>(() =>
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() =>
		{
			for (;;)
				using (TcpClient client = listener.AcceptTcpClient())
				using (var reader = new StreamReader(client.GetStream()))
				{
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }
					byte[] answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 503 Service Unavailable\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					client.GetStream().Write(answer, 0, answer.Length);
				}
		}) { IsBackground = true }.Start();
		return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
	});

	// A listener that takes one request, holds it, then passes it to the server and its answer back (while the caller
	// still waits).
	static Uri Late(double seconds)
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() =>
		{
			using (TcpClient client = listener.AcceptTcpClient())
			using (var server = new TcpClient(Uri.Host, Uri.Port))
			{
				listener.Stop();
				var request = new MemoryStream();
				var buffer = new byte[65536];
				do request.Write(buffer, 0, client.GetStream().Read(buffer, 0, buffer.Length));
				while (client.GetStream().DataAvailable || !System.Text.Encoding.ASCII.GetString(request.ToArray()).Contains("\r\n\r\n"));
				Thread.Sleep(TimeSpan.FromSeconds(seconds));
				server.GetStream().Write(request.ToArray());
				try { server.GetStream().CopyTo(client.GetStream()); }
				catch (IOException) { }   // the caller has given up waiting
			}
		}) { IsBackground = true }.Start();
		return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
	}

	static Uri Uri
	{
		get { lock (s_startLock) return s_uri ?? (s_uri = Start()); }
	}

	// The server writes its log to a file, a call's line before its answer, and Lines() reads what has come on: a
	// call that has been answered is in the log.
	static StreamReader s_reader;
	static string s_partial = "";
	static Process s_server;

	// settings: more of its command line (a restart's), its log going on in the same file.
	static Uri Start(params string[] settings)
	{
		string data = Frames.SaveFolder + "-server", log = data + ".log";
		var psi = new ProcessStartInfo("/bin/sh") { UseShellExecute = false };
		foreach (string a in new[] { "-c", "d=$1 l=$2; shift 2; exec dotnet \"$0\" --port 0 --data \"$d\" \"$@\" >> \"$l\"", Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), data, log }.Concat(settings)) psi.ArgumentList.Add(a);
		if (s_server == null)
		{
			File.WriteAllText(log, "");
			AppDomain.CurrentDomain.ProcessExit += (s, e) =>
			{
				s_server.Kill();
				s_server.WaitForExit();
				Directory.Delete(data, true);
				File.Delete(log);
			};
			s_reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
		}
		int from = Lines().Length;
		s_server = Process.Start(psi);
		Stopwatch clock = Stopwatch.StartNew();
		// "GameServer listening on http://127.0.0.1:PORT/ (...)"
		Func<string> listening = () => Lines().Skip(from).FirstOrDefault(l => l.StartsWith("GameServer listening"));
		while (listening() == null && clock.Elapsed.TotalSeconds < 30) Thread.Sleep(50);
		return new Uri(listening()?.Split(' ')[3] ?? throw new InvalidOperationException("GameServer did not start"));
	}

	/// <summary>The server stopped and started again on its player store with these settings (its command line's
	/// flags and values), as a user restarts it; until the result is disposed, which starts it again as at first.</summary>
	public static IDisposable Restarted(params string[] settings)
	{
		Swap(settings);
		return new Restart();
	}

	sealed class Restart : IDisposable
	{
		public void Dispose() { Swap(); }
	}

	static void Swap(params string[] settings)
	{
		lock (s_startLock)
		{
			if (s_uri != null)
			{
				s_server.Kill();
				s_server.WaitForExit();
			}
			s_uri = Start(settings);
		}
	}

	/// <summary>The server's log lines so far, one a call: "HH:mm:ss POST ralnezo/login player=3 answered".</summary>
	public static string[] Lines()
	{
		lock (s_log)
		{
			if (s_reader != null)
			{
				s_partial += s_reader.ReadToEnd();
				string[] parts = s_partial.Split('\n');
				s_log.AddRange(parts.Take(parts.Length - 1));
				s_partial = parts[parts.Length - 1];   // a line is whole once its end has come
			}
			return s_log.ToArray();
		}
	}

	/// <summary>The log lines from line <paramref name="from"/> on of the call <paramref name="name"/>.</summary>
	public static string[] Calls(string name, int from)
	{
		return Lines().Skip(from).Where(l => l.Contains(" " + name + " player=")).ToArray();
	}

	/// <summary>A fresh device (no saved data) running the Player's start from scene Boot.</summary>
	public static void FirstRun()
	{
		Frames.Reset();
		NextRun();
	}

	/// <summary>The same device started again: its saved data kept, the program's memory fresh; from another scene
	/// than Boot, played as the scene open in Unity's editor (its test login), returning once a SceneCtrlBase scene has
	/// started (shown its sceneMain), as the player sees it before touching it.</summary>
	public static void NextRun(string scene = "Boot")
	{
		Host.Reset();
		Boot.Reboot();
		Singleton<UserStatus>.Destroy();
		Singleton<MasterStatus>.Destroy();
		Singleton<OptionMenuData>.Destroy();
		typeof(TitleController).GetField("m_isMentenanceMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		TellarelPluginManager.ClearListener();
		PlayerHost.Start(scene, scene != "Boot");
		if (scene != "Boot")
			Frames.StepUntil(() => (UnityEngine.Object.FindObjectOfType(typeof(SceneCtrlBase)) as SceneCtrlBase)?.sceneMain.gameObject.activeSelf != false, 30);
	}

	/// <summary>Steps frames until the Title scene's master data are set up.</summary>
	public static bool StepToTitle()
	{
		return Frames.StepUntil(() =>
		{
			var masters = (UIMasterController)UnityEngine.Object.FindObjectOfType(typeof(UIMasterController));
			return masters != null && masters.IsSetupComplete;
		}, 60);
	}
}
