// Stand-in for the Unity engine (not rebuilt): Input with a touch screen of one finger and no keys. The device (the
// Player's standard input) presses the finger at a screen point, moves it and lifts it; Input reports it as Unity
// does: Began on the frame it went down, Moved on the frame it moved, Stationary while held, Ended on a later frame,
// then no touch; the mouse button follows it.
using System;

namespace UnityEngine
{
	public static class Input
	{
		static Touch? s_Touch;
		static bool s_LiftNext;   // lifted on the frame it went down: Ended on the next
		static Vector2 s_Position;

		// An Android device reports touch support.
		public static bool touchSupported => true;
		public static int touchCount => s_Touch == null ? 0 : 1;
		public static Touch[] touches => s_Touch == null ? new Touch[0] : new[] { s_Touch.Value };

		public static Touch GetTouch(int index)
		{
			if (index != 0 || s_Touch == null) throw new ArgumentException("Index out of bounds.");
			return s_Touch.Value;
		}

		public static Vector3 mousePosition => s_Position;
		public static bool GetMouseButton(int button) => button == 0 && s_Touch != null && s_Touch.Value.phase != TouchPhase.Ended;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Touch?.phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Touch?.phase == TouchPhase.Ended;

		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;

		// The device: the finger goes down at a screen point, moves, or is lifted.
		public static void Press(Vector2 screen)
		{
			s_Position = screen;
			s_Touch = new Touch { position = screen, tapCount = 1, phase = TouchPhase.Began };
			s_LiftNext = false;
		}

		// The finger, down, moved to a screen point (a drag): Moved on this frame.
		public static void Move(Vector2 screen)
		{
			s_Position = screen;
			if (s_Touch == null) return;
			Touch t = s_Touch.Value;
			t.deltaPosition = screen - t.position;
			t.position = screen;
			if (t.phase != TouchPhase.Began) t.phase = TouchPhase.Moved;
			s_Touch = t;
		}

		public static void Release()
		{
			if (s_Touch == null) return;
			if (s_Touch.Value.phase == TouchPhase.Began) s_LiftNext = true;
			else SetPhase(TouchPhase.Ended);
		}

		// At the start of each frame, before the device's input.
		internal static void NextFrame()
		{
			if (s_Touch == null) return;
			if (s_Touch.Value.phase == TouchPhase.Ended) s_Touch = null;
			else SetPhase(s_LiftNext ? TouchPhase.Ended : TouchPhase.Stationary);
			s_LiftNext = false;
		}

		internal static void Reset() { s_Touch = null; }

		static void SetPhase(TouchPhase phase)
		{
			Touch t = s_Touch.Value;
			t.phase = phase;
			s_Touch = t;
		}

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
