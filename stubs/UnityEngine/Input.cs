// Stand-in for the Unity engine (not rebuilt): Input with no device attached. There are no touches
// and no keys; the mouse stays at zero. (The start program delivers button presses by SendMessage.)
using System;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Touch[] s_noTouches = new Touch[0];

		// An Android device reports touch support.
		public static bool touchSupported => true;
		public static int touchCount => 0;
		public static Touch[] touches => s_noTouches;

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;

		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;

		public static Vector3 acceleration => Vector3.zero;

		public static Gyroscope gyro { get; } = new Gyroscope();
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	// Unity's key codes (values as in Unity).
	public enum KeyCode
	{
		Escape = 27,
		Alpha2 = 50,
		Alpha3 = 51,
		B = 98,
		C = 99,
		G = 103,
		J = 106,
		T = 116,
	}
}
