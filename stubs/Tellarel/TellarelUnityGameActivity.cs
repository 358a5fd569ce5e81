// Stand-in for the Java side of the Tellarel SDK (class com.tellarel.UnityGameActivity: sign-in and billing; not
// rebuilt), reached through AndroidJavaClass from TellarelPlugin. It answers as the SDK does, through Unity's Java
// bridge: UnitySendMessage("TellarelPluginManager", "getResponse", text). landing and login answer
// "session:<token>", the device's session token: made at random on first use and kept in a file under
// Application.persistentDataPath, so the same install keeps its session (the server resolves it to an account).
// purchase answers "purchase cancel": nothing is paid. Only a test may set NextPurchaseAnswer to have the next
// purchase answer otherwise. Other calls are logged and answer nothing.
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public sealed class TellarelUnityGameActivity : IJavaObject
{
	const string ClassName = "com.tellarel.UnityGameActivity";
	const string Receiver = "TellarelPluginManager";

	static TellarelUnityGameActivity s_instance;

	// The answer of the next purchase instead of "purchase cancel"; for tests only, used once.
	public static string NextPurchaseAnswer { get; set; }

	// Makes the class reachable through AndroidJavaClass.
	public static void Register()
	{
		Host.RegisterJavaClass(ClassName, new Statics());
	}

	sealed class Statics : IJavaObject
	{
		public object Call(string method, object[] args)
		{
			if (method != "getInstance") throw new MissingMethodException(ClassName, method);
			Debug.Log("[Tellarel] getInstance gameId=" + args[0]);
			return s_instance ?? (s_instance = new TellarelUnityGameActivity());
		}
	}

	public object Call(string method, object[] args)
	{
		Debug.Log("[Tellarel] " + method);
		switch (method)
		{
		case "landing":
		case "login":
			Answer("session:" + SessionToken());
			break;
		case "purchase":
			string answer = NextPurchaseAnswer ?? "purchase cancel";
			NextPurchaseAnswer = null;
			Answer(answer);
			break;
		}
		return null;
	}

	static void Answer(string text)
	{
		Host.UnitySendMessage(Receiver, "getResponse", text);
	}

	static string SessionToken()
	{
		string file = Path.Combine(Application.persistentDataPath, "tellarel_session");
		if (File.Exists(file)) return File.ReadAllText(file).Trim();
		string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		File.WriteAllText(file, token);
		return token;
	}
}
