// Stand-in for the Unity engine (not rebuilt): the legacy Animation component. Nothing is sampled onto objects;
// a state "plays" for its clip's length in game time, fires the clip's events on the way (by SendMessage, as
// Unity does), then stops, so code that waits on isPlaying or on an event goes on. A clip the missing scene
// would have held is a blank clip (length 0) of the asked name, as missing art is a blank placeholder.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length { get; } // a blank clip has no frames

		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public int intParameter { get; set; }
		public string functionName { get; set; }
	}

	public sealed class AnimationState
	{
		internal bool m_Enabled;

		public AnimationClip clip { get; internal set; }
		public string name => clip.name;
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length => clip.length;

		public float normalizedTime
		{
			get => length > 0f ? time / length : 0f;
			set => time = value * length;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		AnimationClip m_Clip;
		[System.NonSerialized] bool m_Ticking;

		public AnimationClip clip
		{
			get => m_Clip ?? (m_Clip = State(name).clip);
			set
			{
				m_Clip = value;
				if (value != null) m_States[value.name] = new AnimationState { clip = value };
			}
		}

		public AnimationState this[string name] => State(name);

		AnimationState State(string stateName)
		{
			AnimationState s;
			if (!m_States.TryGetValue(stateName, out s))
				m_States[stateName] = s = new AnimationState { clip = new AnimationClip { name = stateName } };
			return s;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States.Values) if (s.m_Enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) => m_States.TryGetValue(name, out AnimationState s) && s.m_Enabled;

		public IEnumerator GetEnumerator() => new List<AnimationState>(m_States.Values).GetEnumerator();

		public bool Play() => Play(clip.name);

		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			foreach (AnimationState o in m_States.Values) if (o != s) { o.m_Enabled = false; o.time = 0f; }
			s.m_Enabled = true;
			if (!m_Ticking)
			{
				m_Ticking = true;
				Host.Post(Tick);
			}
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States.Values) { s.m_Enabled = false; s.time = 0f; }
		}

		// Once a frame while a state plays: advance it, fire the events it passes, stop it at its end.
		void Tick()
		{
			m_Ticking = false;
			if (IsNull(this)) return;
			foreach (AnimationState s in new List<AnimationState>(m_States.Values))
			{
				if (!s.m_Enabled) continue;
				float from = s.time, to = from + Time.deltaTime * s.speed;
				bool ends = to >= s.length;
				foreach (AnimationEvent e in s.clip.m_Events.ToArray())
					if (e.time >= from && (e.time < to || ends))
						gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
				if (ends) { s.time = 0f; s.m_Enabled = false; }
				else s.time = to;
			}
			if (isPlaying && !m_Ticking)
			{
				m_Ticking = true;
				Host.Post(Tick);
			}
		}
	}
}
