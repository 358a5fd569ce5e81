// Stand-in for the Live2D Cubism 2 SDK for Unity, namespace live2d (the library; not rebuilt): a model keeps its
// parameter values and part opacities, motions (.mtn) set parameters over their frames, and a motion queue plays
// them on the game's clock. Drawing does nothing, so the .moc data, textures and the draw matrix are not used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static void init() { }
	}

	public abstract class ALive2DModel
	{
		Dictionary<string, float> param = new Dictionary<string, float>();
		Dictionary<string, float> saved = new Dictionary<string, float>();
		readonly Dictionary<string, float> partsOpacity = new Dictionary<string, float>();

		float Get(string id)
		{
			return param.TryGetValue(id, out float v) ? v : 0f;
		}

		public void setParamFloat(string id, float value, float weight)
		{
			param[id] = Get(id) * (1f - weight) + value * weight;
		}

		public void addToParamFloat(string id, float value, float weight)
		{
			param[id] = Get(id) + value * weight;
		}

		public void multParamFloat(string id, float value, float weight)
		{
			param[id] = Get(id) * (1f + (value - 1f) * weight);
		}

		public void setPartsOpacity(string id, float opacity)
		{
			partsOpacity[id] = opacity;
		}

		// Back to the values of the last saveParam.
		public void loadParam()
		{
			param = new Dictionary<string, float>(saved);
		}

		public void saveParam()
		{
			saved = new Dictionary<string, float>(param);
		}

		// The canvas is the .moc's; the .moc is not read here (it only serves drawing), so the canvas is a unit.
		public float getCanvasWidth() { return 1f; }

		public float getCanvasHeight() { return 1f; }

		// Would deform the meshes by the parameters: drawing only.
		public void update() { }
	}

	public class Live2DModelUnity : ALive2DModel
	{
		public static Live2DModelUnity loadModel(byte[] moc)
		{
			return new Live2DModelUnity();
		}

		public void setTexture(int no, Texture2D texture) { }

		public void setMatrix(Matrix4x4 matrix) { }

		public void draw() { }

		public void releaseModel() { }
	}

	public abstract class AMotion
	{
		int fadeInMs;
		int fadeOutMs;

		public void setFadeIn(int ms) { fadeInMs = ms; }

		public void setFadeOut(int ms) { fadeOutMs = ms; }

		// Length in ms; < 0 while it lasts until replaced.
		internal abstract long DurationMs { get; }

		internal abstract void Apply(ALive2DModel model, long timeMs, float weight);

		// 0 to 1 through the fade-in, back to 0 through the fade-out at the end.
		internal float Weight(long t)
		{
			float w = fadeInMs > 0 ? Math.Min(1f, (float)t / fadeInMs) : 1f;
			if (DurationMs >= 0 && fadeOutMs > 0) w = Math.Min(w, Math.Max(0f, (float)(DurationMs - t) / fadeOutMs));
			return w;
		}
	}

	// A motion file (.mtn): "$fps=30" and lines "PARAM_ID=v0,v1,…", one value per frame.
	public class Live2DMotion : AMotion
	{
		float fps = 30f;
		int frames;
		readonly Dictionary<string, float[]> curves = new Dictionary<string, float[]>();

		public static Live2DMotion loadMotion(byte[] bytes)
		{
			var m = new Live2DMotion();
			foreach (string raw in Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (eq <= 0 || line.StartsWith("#")) continue;
				string key = line.Substring(0, eq).Trim();
				string value = line.Substring(eq + 1).Trim();
				if (key == "$fps") m.fps = float.Parse(value, CultureInfo.InvariantCulture);
				else if (!key.StartsWith("$") && key.IndexOf(':') < 0)
				{
					float[] v = Array.ConvertAll(value.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
					m.curves[key] = v;
					m.frames = Math.Max(m.frames, v.Length);
				}
			}
			return m;
		}

		internal override long DurationMs { get { return (long)(frames * 1000 / fps); } }

		internal override void Apply(ALive2DModel model, long timeMs, float weight)
		{
			int frame = (int)(timeMs * fps / 1000);
			foreach (KeyValuePair<string, float[]> c in curves)
				model.setParamFloat(c.Key, c.Value[Math.Min(frame, c.Value.Length - 1)], weight);
		}
	}

	// Plays one motion at a time on the game's clock (Time.time).
	public class MotionQueueManager
	{
		AMotion motion;
		float startedAt;

		public void startMotion(AMotion motion, bool autoDelete)
		{
			this.motion = motion;
			startedAt = Time.time;
		}

		long Elapsed { get { return (long)((Time.time - startedAt) * 1000f); } }

		// Applies the running motion; false when none runs.
		public bool updateParam(ALive2DModel model)
		{
			if (isFinished()) return false;
			long t = Elapsed;
			motion.Apply(model, t, motion.Weight(t));
			return true;
		}

		public bool isFinished()
		{
			if (motion != null && motion.DurationMs >= 0 && Elapsed >= motion.DurationMs) motion = null;
			return motion == null;
		}
	}
}
