// Stand-in for the Unity engine (not rebuilt): coroutines and what they can wait for, and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		public bool isDone { get { return m_IsDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;        // what the innermost routine yielded
		internal int m_WaitFrame;      // frame it yielded in
		internal bool m_WaitInEndOfFrame;
		internal float m_WaitUntil;    // for WaitForSeconds
		internal bool m_Done;
	}

	// The running coroutines. Resumed once per frame after Update (yield null, WaitForSeconds, WWW, Coroutine,
	// AsyncOperation) and at the end of the frame (WaitForEndOfFrame).
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			co.m_Stack.Push(routine);
			s_Running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Running)
				if (co.m_Owner == (object)owner && !co.m_Done && match(co)) co.m_Done = true;
			s_Running.RemoveAll(c => c.m_Done);
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Running.Remove(co);
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)y);
					continue;
				}
				co.m_Wait = y;
				co.m_WaitFrame = Time.frameCount;
				co.m_WaitInEndOfFrame = Host.s_InEndOfFrame;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.m_Wait;
			if (y is WaitForEndOfFrame)
				return endOfFrame && (co.m_WaitFrame < Time.frameCount || !co.m_WaitInEndOfFrame);
			if (endOfFrame || co.m_WaitFrame >= Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time >= co.m_WaitUntil;
			Coroutine c = y as Coroutine;
			if (c != null) return c.m_Done;
			AsyncOperation op = y as AsyncOperation;
			if (op != null) return op.isDone;
			WWW www = y as WWW;
			if (www != null) return www.isDone;
			return true;
		}

		// One pass over the coroutines; endOfFrame selects the WaitForEndOfFrame pass.
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in s_Running.ToArray())
			{
				if (co.m_Done) continue;
				if (Object.IsNull(co.m_Owner)) { Finish(co); continue; }
				bool ready;
				try { ready = Ready(co, endOfFrame); }
				catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); continue; }
				if (ready) Step(co);
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine co in s_Running) co.m_Done = true;
			s_Running.Clear();
		}
	}

	// Invoke timers, run once per frame after the coroutines.
	internal static class Invocations
	{
		sealed class Entry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public bool cancelled;
		}

		static readonly List<Entry> s_Entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float delay)
		{
			s_Entries.Add(new Entry { owner = owner, method = method, time = Time.time + delay });
		}

		internal static void Cancel(MonoBehaviour owner)
		{
			foreach (Entry e in s_Entries)
				if (e.owner == (object)owner) e.cancelled = true;
			s_Entries.RemoveAll(e => e.cancelled);
		}

		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (e.cancelled) continue;
				if (Object.IsNull(e.owner)) { e.cancelled = true; continue; }
				if (Time.time < e.time) continue;
				e.cancelled = true;
				MethodInfo m = Host.FindMethod(e.owner.GetType(), e.method, null);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				Host.Call(e.owner, m, null);
			}
			s_Entries.RemoveAll(e => e.cancelled);
		}

		internal static void Clear() { s_Entries.Clear(); }
	}
}
