// The start: does the host's part that Unity (not rebuilt) does for the game, and no more. It points the game's HTTP
// at the server stand-in, has PlayerHost register the scene table and the Java side and load the first scene, and
// runs the frame loop from scene Boot (or the scene named on the command line, played as the scene open in Unity's
// editor: its controller's isTestLogin ticked). Touch input is a device: each line of standard input names a public
// method that a button of the open scene would call, with an optional string argument, and is sent to the scene's
// objects as Unity's SendMessage does; for a method without a parameter the argument names the button pressed.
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
		string[] tap = line.Trim().Split(' ', 2);
		if (tap[0].Length == 0) continue;
		Host.Post(() =>
		{
			GameObject[] targets = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
				.Where(mb => mb.GetType().GetMethods().Any(m => m.Name == tap[0])).Select(mb => mb.gameObject).Distinct().ToArray();
			if (targets.Length == 0) UnityEngine.Debug.LogError("tap " + tap[0] + ": no object of the open scene has it");
			string arg = tap.Length > 1 ? tap[1] : null;
			foreach (GameObject go in targets)
			{
				// A method without a parameter, given BUTTON (a path under its object), runs as NGUI runs it when that
				// button is clicked (the button as UIButton.current) or when its press animation ends (the animation's
				// tween as UITweener.current).
				UITweener was = UITweener.current;
				UIButton wasButton = UIButton.current;
				UIButtonCustom wasCustom = UIButtonCustom.current;
				if (arg != null && go.GetComponents<MonoBehaviour>().All(mb => mb.GetType().GetMethods().All(m => m.Name != tap[0] || m.GetParameters().Length == 0)))
				{
					UITweener.current = go.transform.Find(arg + "/Press")?.GetComponent<TweenScale>() ?? was;
					// The button it has; a blank object (the missing scene's) has the game's own button.
					Transform pressed = go.transform.Find(arg);
					UIButton button = pressed == null ? null : pressed.GetComponents<UIButton>().FirstOrDefault() ?? pressed.GetComponent<UIButtonCustom>();
					UIButton.current = button ?? wasButton;
					UIButtonCustom.current = button as UIButtonCustom ?? wasCustom;
				}
				go.SendMessage(tap[0], arg, SendMessageOptions.DontRequireReceiver);
				UITweener.current = was;
				UIButton.current = wasButton;
				UIButtonCustom.current = wasCustom;
			}
		});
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
