// Runs the engine stand-in's frame loop for the tests, the way the Player runs it: one frame at a time, with real
// time passing so that HTTP answers (posted to the loop) arrive.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Frames
{
	public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	[ModuleInitializer]
	internal static void PointSaveFolder()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true); };
	}

	/// <summary>A fresh world: no objects, no saved data.</summary>
	public static void Reset()
	{
		Host.Reset();
		if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
		Directory.CreateDirectory(SaveFolder);
		PreviewLabs.PlayerPrefs.DeleteSaveFile();
	}

	/// <summary>Steps frames until done() holds, each frame's time the real time since the last, as the Player runs
	/// them (so that the game's own request time-outs count real time); false when the time runs out first.</summary>
	public static bool StepUntil(Func<bool> done, double seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (double last = 0; !done();)
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Thread.Sleep(1);
			double now = clock.Elapsed.TotalSeconds;
			Host.Step((float)(now - last));
			last = now;
		}
		return true;
	}

	/// <summary>A tap, as the Player's touch device sends it: the method to every object of the open scene that has it;
	/// for a method without a parameter, arg names the button pressed (its press tween is UITweener.current).</summary>
	public static void Tap(string method, string arg = null)
	{
		Device.Line(method + (arg == null ? "" : " " + arg));
	}

	public static void Step(int frames)
	{
		for (int i = 0; i < frames; i++) Host.Step(1f / 60f);
	}

	/// <summary>A dialog's button tapped (its OK by default) once the dialog has had 30 frames to open.</summary>
	public static void Answer(string button = "DecideBtn")
	{
		Step(30);
		Tap("Close", "DialogPanel/InfoDialogBase/" + button);
	}
}
