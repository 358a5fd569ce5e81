// Stand-in for the CRIWARE Unity plugin's sound library (CRI ADX2 / Atom; not rebuilt). Sound output is a device
// and is absent: a playback keeps only its clock. It is in Prep when started and Playing from the next frame on;
// its time (ms) runs with the engine's frame clock (Time.unscaledTime: sound ignores timeScale) while it plays,
// stands still while it is held (prepared) or paused, and it is Removed when stopped or when its
// length has run out. A cue plays for DefaultCueLengthMs unless its source loops; a file played by
// CriAtomExPlayer lasts as long as its HCA header says (DefaultFileLengthMs if the header cannot be read) and is an
// error when the file is not found. Cue sheets are registered by name; one read through a binder only when the binder
// holds its ACB file (its cues are not read).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The CRI Atom library object of the scene; the sheets it holds are the library's (category volumes are sound
// output, a device: nothing keeps them).
public class CriAtom : MonoBehaviour
{
	public string acfFile;

	static readonly Dictionary<string, CriAtomCueSheet> s_cueSheets = new Dictionary<string, CriAtomCueSheet>();

	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder)
	{
		if (binder != null && binder.GetFileSize(acbFile) < 0)   // read through a binder: one of its bindings holds the ACB
		{
			CriWareErrorHandler.Report(1, "Failed to load ACB: " + acbFile);
			return null;
		}
		var sheet = new CriAtomCueSheet { acb = new CriAtomExAcb() };
		s_cueSheets[name] = sheet;
		return sheet;
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		return s_cueSheets.TryGetValue(name, out CriAtomCueSheet sheet) ? sheet : null;
	}

	public static void RemoveCueSheet(string name)
	{
		s_cueSheets.Remove(name);
	}

	public static void SetCategoryVolume(string name, float volume) { }

	public static void SetBusAnalyzer(bool sw) { }
}

public class CriAtomCueSheet
{
	public CriAtomExAcb acb;
}

public class CriAtomExAcb
{
	// The cue names are inside the ACB data, which is not read here.
	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return new CriAtomEx.CueInfo[0];
	}
}

public static class CriAtomEx
{
	public enum Format { HCA }

	public enum ResumeMode { PreparedPlaybackOnly }

	public struct CueInfo
	{
		public string name;
	}
}

public static class CriAtomPlugin
{
	// Pauses (or resumes) every playback of the library.
	public static void Pause(bool sw)
	{
		CriAtomVoice.PauseAll(sw);
	}
}

// The clock of one playback.
internal sealed class CriAtomVoice
{
	public const long DefaultCueLengthMs = 3000;
	public const long DefaultFileLengthMs = 180000;

	static uint s_lastId;
	static bool s_paused;
	static readonly Dictionary<uint, CriAtomVoice> s_voices = new Dictionary<uint, CriAtomVoice>();

	public readonly uint id;
	readonly long lengthMs;      // < 0: until stopped
	readonly float startedAt;
	double positionMs;           // where the clock stood when it last stopped
	float runningSince = -1f;    // engine time its clock started; < 0 while it stands
	bool held;                   // prepared, until Resume
	bool paused;                 // by its source's Pause

	static float Now { get { return Time.unscaledTime; } }

	CriAtomVoice(long startMs, long lengthMs, bool held)
	{
		id = ++s_lastId;
		positionMs = startMs;
		this.lengthMs = lengthMs;
		this.held = held;
		startedAt = Now;
		s_voices.Add(id, this);
		Sync();
	}

	public static uint Start(long startMs, long lengthMs, bool held)
	{
		return new CriAtomVoice(startMs, lengthMs, held).id;
	}

	// A fresh id that names no playback: what a failed start gives.
	public static uint Failed()
	{
		return ++s_lastId;
	}

	// The live playback of an id, or null once it is removed.
	public static CriAtomVoice Get(uint id)
	{
		if (!s_voices.TryGetValue(id, out CriAtomVoice v)) return null;
		if (v.lengthMs >= 0 && v.Position >= v.lengthMs)
		{
			s_voices.Remove(id);
			return null;
		}
		return v;
	}

	public static void Stop(uint id)
	{
		s_voices.Remove(id);
	}

	public static CriAtomExPlayback.Status StatusOf(uint id)
	{
		CriAtomVoice v = Get(id);
		if (v == null) return CriAtomExPlayback.Status.Removed;
		return Now > v.startedAt ? CriAtomExPlayback.Status.Playing : CriAtomExPlayback.Status.Prep;
	}

	public static long TimeOf(uint id)
	{
		CriAtomVoice v = Get(id);
		return v == null ? -1 : (long)v.Position;
	}

	public static void Resume(uint id)
	{
		CriAtomVoice v = Get(id);
		if (v == null) return;
		v.held = false;
		v.Sync();
	}

	public static void Pause(uint id, bool sw)
	{
		CriAtomVoice v = Get(id);
		if (v == null) return;
		v.Fold();
		v.paused = sw;
		v.Sync();
	}

	public static void PauseAll(bool sw)
	{
		foreach (uint id in s_voices.Keys.ToList())
		{
			CriAtomVoice v = Get(id);
			if (v != null) v.Fold();
		}
		s_paused = sw;
		foreach (CriAtomVoice v in s_voices.Values) v.Sync();
	}

	double Position { get { return positionMs + (runningSince >= 0f ? (Now - runningSince) * 1000.0 : 0.0); } }

	void Fold()
	{
		positionMs = Position;
		runningSince = -1f;
	}

	void Sync()
	{
		if (!held && !paused && !s_paused && runningSince < 0f) runningSince = Now;
	}
}

public struct CriAtomExPlayback
{
	public enum Status { Prep, Playing, Removed }

	internal readonly uint id;

	internal CriAtomExPlayback(uint id)
	{
		this.id = id;
	}

	public Status status { get { return GetStatus(); } }

	public Status GetStatus()
	{
		return CriAtomVoice.StatusOf(id);
	}

	public long GetTime()
	{
		return CriAtomVoice.TimeOf(id);
	}

	public void Stop()
	{
		CriAtomVoice.Stop(id);
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		CriAtomVoice.Resume(id);
	}
}

// Status of a source or player, worked out from the playbacks it started.
internal sealed class CriAtomVoices
{
	readonly List<uint> ids = new List<uint>();
	bool stopped = true;
	bool failed;

	public void Add(uint id, bool ok)
	{
		ids.Add(id);
		stopped = false;
		failed = !ok;
	}

	public void PauseAll(bool sw)
	{
		foreach (uint id in ids) CriAtomVoice.Pause(id, sw);
	}

	public void StopAll()
	{
		foreach (uint id in ids) CriAtomVoice.Stop(id);
		ids.Clear();
		stopped = true;
		failed = false;
	}

	// 0 Stop, 1 Prep, 2 Playing, 3 PlayEnd, 4 Error
	public int Status()
	{
		ids.RemoveAll(id => CriAtomVoice.Get(id) == null);
		if (ids.Any(id => CriAtomVoice.StatusOf(id) == CriAtomExPlayback.Status.Prep)) return 1;
		if (ids.Count > 0) return 2;
		if (failed) return 4;
		return stopped ? 0 : 3;
	}
}

// A sound source component: plays cues of its cue sheet.
public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	public string cueSheet = "";
	public string cueName = "";
	public bool loop;
	public float volume = 1f;
	public bool use3dPositioning = true;

	readonly CriAtomVoices voices = new CriAtomVoices();

	public Status status { get { return (Status)voices.Status(); } }

	public CriAtomExPlayback Play()
	{
		return Play(cueName);
	}

	public CriAtomExPlayback Play(string cueName)
	{
		if (!string.IsNullOrEmpty(cueSheet) && CriAtom.GetCueSheet(cueSheet) == null)
		{
			CriWareErrorHandler.Report(2, "Cue sheet not found: " + cueSheet + " (cue " + cueName + ")");
			uint failed = CriAtomVoice.Failed();
			voices.Add(failed, false);
			return new CriAtomExPlayback(failed);
		}
		uint id = CriAtomVoice.Start(0, loop ? -1 : CriAtomVoice.DefaultCueLengthMs, false);
		voices.Add(id, true);
		return new CriAtomExPlayback(id);
	}

	public void Pause(bool sw)
	{
		voices.PauseAll(sw);
	}

	public void Stop()
	{
		voices.StopAll();
	}

	void OnDestroy()
	{
		voices.StopAll();
	}
}

// A player of sound files (here HCA files read through a binder).
public class CriAtomExPlayer : IDisposable
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	readonly CriAtomVoices voices = new CriAtomVoices();
	CriFsBinder binder;
	string path;
	long startTimeMs;
	bool loop;

	public CriAtomExPlayer(int maxPath, int maxPathStrings) { }

	public void SetFile(CriFsBinder binder, string path)
	{
		this.binder = binder;
		this.path = path;
	}

	public void SetFormat(CriAtomEx.Format format) { }

	public void AttachFader() { }

	public void SetFadeInTime(int ms) { }

	public void SetFadeOutTime(int ms) { }

	public void SetVolume(float volume) { }

	public void SetStartTime(long startTimeMs)
	{
		this.startTimeMs = startTimeMs;
	}

	public void Loop(bool sw)
	{
		loop = sw;
	}

	public void Update(CriAtomExPlayback playback) { }

	public void UpdateAll() { }

	// Starts a playback held at its start until Resume(PreparedPlaybackOnly).
	public CriAtomExPlayback Prepare()
	{
		return Begin(true);
	}

	public CriAtomExPlayback Start()
	{
		return Begin(false);
	}

	CriAtomExPlayback Begin(bool held)
	{
		byte[] data = path == null ? null : CriFsBinder.Read(binder, path);
		if (data == null)
		{
			CriWareErrorHandler.Report(1, "File not found: " + path);
			uint failed = CriAtomVoice.Failed();
			voices.Add(failed, false);
			return new CriAtomExPlayback(failed);
		}
		uint id = CriAtomVoice.Start(startTimeMs, loop ? -1 : HcaLengthMs(data) ?? CriAtomVoice.DefaultFileLengthMs, held);
		voices.Add(id, true);
		return new CriAtomExPlayback(id);
	}

	// The length an HCA header gives: "HCA" chunk, then "fmt" with channels (1 byte), sampling rate (3), block
	// count (4), samples muted at the head (2) and at the end (2); 1024 samples a block; big-endian. Chunk names
	// may have their top bits set.
	static long? HcaLengthMs(byte[] d)
	{
		if (d.Length < 20 || !Tag(d, 0, "HCA") || !Tag(d, 8, "fmt")) return null;
		long rate = (d[13] << 16) | (d[14] << 8) | d[15];
		long blocks = ((long)d[16] << 24) | ((long)d[17] << 16) | ((long)d[18] << 8) | d[19];
		long muted = d.Length >= 24 ? ((d[20] << 8) | d[21]) + ((d[22] << 8) | d[23]) : 0;
		if (rate == 0) return null;
		return Math.Max(0, blocks * 1024 - muted) * 1000 / rate;
	}

	static bool Tag(byte[] d, int at, string name)
	{
		for (int i = 0; i < name.Length; i++)
			if ((d[at + i] & 0x7F) != name[i]) return false;
		return true;
	}

	public void Stop()
	{
		voices.StopAll();
	}

	public Status GetStatus()
	{
		return (Status)voices.Status();
	}

	public void Dispose()
	{
		voices.StopAll();
	}
}
