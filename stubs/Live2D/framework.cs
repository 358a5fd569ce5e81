// Stand-in for the Live2D Cubism 2 SDK for Unity's framework, namespace live2d.framework (not rebuilt): the base
// of the game's model, its layout matrix, motion manager, expressions and eye blink. Physics and pose only move
// hair and swap parts for drawing, and drawing does nothing, so they hold nothing.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace live2d.framework
{
	public class L2DBaseModel
	{
		protected ALive2DModel live2DModel;
		protected L2DModelMatrix modelMatrix;
		protected L2DMotionManager mainMotionManager = new L2DMotionManager();
		protected MotionQueueManager expressionManager = new MotionQueueManager();
		protected L2DEyeBlink eyeBlink;
		protected L2DPhysics physics;
		protected L2DPose pose;
		protected bool initialized;
		protected bool lipSync;
		protected float lipSyncValue;
		protected float accelX;

		public bool isInitialized() { return initialized; }

		public void setLipSync(bool value) { lipSync = value; }

		public void setLipSyncValue(float value) { lipSyncValue = value; }

		// The device's tilt; the model leans with x.
		public void setAccel(float x, float y, float z) { accelX = x; }
	}

	// Places the model's canvas: its size and position in the view.
	public class L2DModelMatrix
	{
		readonly float width;
		readonly float height;
		float scaleX = 1f, scaleY = 1f, x, y;

		public L2DModelMatrix(float width, float height)
		{
			this.width = width;
			this.height = height;
		}

		// Keys: width, height (the canvas keeps its aspect), then x, y, center_x, center_y, left, right, top, bottom.
		public void setupLayout(Dictionary<string, float> layout)
		{
			if (layout.TryGetValue("width", out float w)) scaleX = scaleY = w / width;
			if (layout.TryGetValue("height", out float h)) scaleX = scaleY = h / height;
			foreach (KeyValuePair<string, float> kv in layout)
			{
				switch (kv.Key)
				{
				case "x": case "left": x = kv.Value; break;
				case "y": case "top": y = kv.Value; break;
				case "center_x": x = kv.Value - width * scaleX / 2f; break;
				case "center_y": y = kv.Value - height * scaleY / 2f; break;
				case "right": x = kv.Value - width * scaleX; break;
				case "bottom": y = kv.Value - height * scaleY; break;
				}
			}
		}

		public Matrix4x4 getMatrix()
		{
			Matrix4x4 m = Matrix4x4.identity;
			m.m00 = scaleX;
			m.m11 = scaleY;
			m.m03 = x;
			m.m13 = y;
			return m;
		}
	}

	public class L2DMotionManager : MotionQueueManager
	{
		int priority;

		// Starts the motion unless one of higher priority still runs.
		public void startMotionPrio(AMotion motion, int priority)
		{
			if (!isFinished() && priority < this.priority) return;
			this.priority = priority;
			startMotion(motion, false);
		}
	}

	// An expression (.exp.json): {"fade_in", "fade_out", "params": [{"id", "val", "calc": add|mult|set}]}, held
	// until another replaces it.
	public class L2DExpressionMotion : AMotion
	{
		readonly List<(string id, float val, string calc)> items = new List<(string, float, string)>();

		public static L2DExpressionMotion loadJson(byte[] bytes)
		{
			var e = new L2DExpressionMotion();
			using (JsonDocument doc = JsonDocument.Parse(bytes))
			{
				JsonElement root = doc.RootElement, v;
				if (root.TryGetProperty("fade_in", out v)) e.setFadeIn(v.GetInt32());
				if (root.TryGetProperty("fade_out", out v)) e.setFadeOut(v.GetInt32());
				if (root.TryGetProperty("params", out v))
					foreach (JsonElement p in v.EnumerateArray())
						e.items.Add((p.GetProperty("id").GetString(), p.GetProperty("val").GetSingle(),
							p.TryGetProperty("calc", out JsonElement c) ? c.GetString() : "add"));
			}
			return e;
		}

		internal override long DurationMs { get { return -1; } }

		internal override void Apply(ALive2DModel model, long timeMs, float weight)
		{
			foreach (var (id, val, calc) in items)
			{
				if (calc == "set") model.setParamFloat(id, val, weight);
				else if (calc == "mult") model.multParamFloat(id, val, weight);
				else model.addToParamFloat(id, val, weight);
			}
		}
	}

	// Blinks both eyes now and then, on the game's clock.
	public class L2DEyeBlink
	{
		const float Interval = 4f, Closing = 0.1f, Closed = 0.05f, Opening = 0.15f;

		public void updateParam(ALive2DModel model)
		{
			float t = Time.time % (Interval + Closing + Closed + Opening) - Interval;
			float open = t < 0f ? 1f
				: t < Closing ? 1f - t / Closing
				: t < Closing + Closed ? 0f
				: (t - Closing - Closed) / Opening;
			model.setParamFloat("PARAM_EYE_L_OPEN", open, 1f);
			model.setParamFloat("PARAM_EYE_R_OPEN", open, 1f);
		}
	}

	public class L2DPhysics
	{
		public static L2DPhysics load(byte[] bytes) { return new L2DPhysics(); }

		public void updateParam(ALive2DModel model) { }
	}

	public class L2DPose
	{
		public static L2DPose load(byte[] bytes) { return new L2DPose(); }

		public void updateParam(ALive2DModel model) { }
	}
}
