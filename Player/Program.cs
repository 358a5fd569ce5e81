// The start: does the host's part that Unity (not rebuilt) does for the game, and no more. It points the game's HTTP
// at the server stand-in, has PlayerHost register the scene table and the Java side and load the first scene, and
// runs the frame loop from scene Boot (or the scene named on the command line, played as the scene open in Unity's
// editor: its controller's isTestLogin ticked). Touch input is a device: each line of standard input is what a user
// does on the open scene (Device: a button's handler, a click, typing, a press, a slider or a switch).
//   Player [SCENE] [--server http://127.0.0.1:PORT] [--data FOLDER]
// --server (or the standard http_proxy variable) sends every HTTP call to the server stand-in; --data (or
// PERSISTENT_DATA_PATH) is the folder of Application.persistentDataPath, "save" in the current folder by default.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;

string scene = "Boot", server = null, data = null;
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--server") server = args[++i];
	else if (args[i] == "--data") data = args[++i];
	else scene = args[i];
}
if (server != null) HttpClient.DefaultProxy = new WebProxy(server);
if (data != null || Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") == null)
	Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.GetFullPath(data ?? "save"));

PlayerHost.Start(scene, args.Contains(scene));

new Thread(() =>
{
	for (string line; (line = Console.ReadLine()) != null;)
	{
		string each = line;   // its own: the next line must not replace it before the frame runs it
		Host.Post(() => Device.Line(each));
	}
}) { IsBackground = true }.Start();

Stopwatch clock = Stopwatch.StartNew();
for (double last = 0; ;)
{
	double now = clock.Elapsed.TotalSeconds;
	Host.Step((float)(now - last));
	last = now;
	Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
}
