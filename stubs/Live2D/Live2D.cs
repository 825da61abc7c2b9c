// Stand-in for the Live2D Cubism 2 SDK for Unity (namespaces live2d and live2d.framework):
// a plain model that keeps its parameters, part opacities, textures and matrix, and draws nothing.
// Motions (.mtn text) are parsed for their parameter curves and length, so a motion "plays" on the
// simulated time: MotionQueueManager.updateParam writes the current frame's values and isFinished()
// turns true when the motion's time is over.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		static bool s_Initialized;

		public static void init() { s_Initialized = true; }

		/// <summary>Stand-in only: whether init() was called.</summary>
		public static bool IsInitialized { get { return s_Initialized; } }
	}

	public static class UtSystem
	{
		public static long getUserTimeMSec() { return (long)(Time.time * 1000f); }
	}

	public abstract class ALive2DModel
	{
		protected readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
		protected readonly Dictionary<string, float> m_SavedParams = new Dictionary<string, float>();
		protected readonly Dictionary<string, float> m_PartsOpacity = new Dictionary<string, float>();

		public void setParamFloat(string paramId, float value) { m_Params[paramId] = value; }
		public void setParamFloat(string paramId, float value, float weight)
		{
			float cur = getParamFloat(paramId);
			m_Params[paramId] = cur + (value - cur) * weight;
		}
		public float getParamFloat(string paramId) { float v; return m_Params.TryGetValue(paramId, out v) ? v : 0f; }
		public void addToParamFloat(string paramId, float value) { m_Params[paramId] = getParamFloat(paramId) + value; }
		public void multParamFloat(string paramId, float value) { m_Params[paramId] = getParamFloat(paramId) * value; }
		public void setPartsOpacity(string partsId, float opacity) { m_PartsOpacity[partsId] = opacity; }
		public float getPartsOpacity(string partsId) { float v; return m_PartsOpacity.TryGetValue(partsId, out v) ? v : 1f; }
		public void saveParam() { m_SavedParams.Clear(); foreach (KeyValuePair<string, float> p in m_Params) m_SavedParams[p.Key] = p.Value; }
		public void loadParam() { m_Params.Clear(); foreach (KeyValuePair<string, float> p in m_SavedParams) m_Params[p.Key] = p.Value; }
		public virtual void update() { }
		public float getCanvasWidth() { return m_CanvasWidth; }
		public float getCanvasHeight() { return m_CanvasHeight; }

		protected float m_CanvasWidth = 1280f;
		protected float m_CanvasHeight = 1280f;

		/// <summary>Stand-in only: the parameter ids set so far.</summary>
		public ICollection<string> ParamIds { get { return m_Params.Keys; } }
	}

	public class Live2DModelUnity : ALive2DModel
	{
		int m_RenderMode;
		int m_Layer;
		Matrix4x4 m_Matrix = Matrix4x4.identity;
		readonly Dictionary<int, Texture2D> m_Textures = new Dictionary<int, Texture2D>();
		int m_DrawCount;

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			if (buf == null) throw new ArgumentNullException("buf");
			return new Live2DModelUnity();
		}

		public void setRenderMode(int mode) { m_RenderMode = mode; }
		public int getRenderMode() { return m_RenderMode; }
		public void setLayer(int layer) { m_Layer = layer; }
		public int getLayer() { return m_Layer; }
		public void setTexture(int no, Texture2D texture) { m_Textures[no] = texture; }
		public void setTextureMap(int srcIndex, int dstIndex, float width, float height, float originX, float originY, bool flip) { }
		public void setMatrix(Matrix4x4 matrix) { m_Matrix = matrix; }
		public void draw() { m_DrawCount++; }

		/// <summary>Stand-in only: how many times draw() was called.</summary>
		public int DrawCount { get { return m_DrawCount; } }
	}

	public abstract class AMotion
	{
		protected int m_FadeInMsec = 1000;
		protected int m_FadeOutMsec = 1000;

		public void setFadeIn(int fadeInMsec) { m_FadeInMsec = fadeInMsec; }
		public void setFadeOut(int fadeOutMsec) { m_FadeOutMsec = fadeOutMsec; }
		public int getFadeIn() { return m_FadeInMsec; }
		public int getFadeOut() { return m_FadeOutMsec; }

		/// <summary>Length of the motion in milliseconds (-1: endless).</summary>
		public abstract int getDurationMSec();

		/// <summary>Writes the values of the motion at timeMSec into the model.</summary>
		public abstract void updateParam(ALive2DModel model, long timeMSec);
	}

	public class Live2DMotion : AMotion
	{
		float m_Fps = 30f;
		int m_FrameCount;
		bool m_Loop;
		readonly Dictionary<string, float[]> m_Curves = new Dictionary<string, float[]>();

		/// <summary>Parses the .mtn text: "$fps=30" and "PARAM_ID=v0,v1,..." lines.</summary>
		public static Live2DMotion loadMotion(byte[] buf)
		{
			Live2DMotion motion = new Live2DMotion();
			if (buf == null) return motion;
			string text = System.Text.Encoding.UTF8.GetString(buf);
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				string key = line.Substring(0, eq).Trim();
				string val = line.Substring(eq + 1).Trim();
				if (key == "$fps")
				{
					float fps;
					if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out fps) && fps > 0) motion.m_Fps = fps;
				}
				else if (key.StartsWith("$")) { }
				else
				{
					string[] parts = val.Split(',');
					float[] values = new float[parts.Length];
					for (int i = 0; i < parts.Length; i++)
						float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
					motion.m_Curves[key] = values;
					motion.m_FrameCount = Math.Max(motion.m_FrameCount, values.Length);
				}
			}
			return motion;
		}

		public void setLoop(bool loop) { m_Loop = loop; }

		public override int getDurationMSec()
		{
			if (m_Loop) return -1;
			return (int)(m_FrameCount * 1000f / m_Fps);
		}

		public override void updateParam(ALive2DModel model, long timeMSec)
		{
			int frame = (int)(timeMSec * m_Fps / 1000f);
			foreach (KeyValuePair<string, float[]> curve in m_Curves)
			{
				float[] v = curve.Value;
				if (v.Length == 0) continue;
				int f = m_Loop ? frame % v.Length : Math.Min(frame, v.Length - 1);
				model.setParamFloat(curve.Key, v[f]);
			}
		}
	}

	public class MotionQueueManager
	{
		AMotion m_Motion;
		long m_StartMSec;
		int m_Serial;

		public int startMotion(AMotion motion, bool isAutoDelete)
		{
			m_Motion = motion;
			m_StartMSec = UtSystem.getUserTimeMSec();
			return ++m_Serial;
		}

		public bool updateParam(ALive2DModel model)
		{
			if (m_Motion == null) return false;
			m_Motion.updateParam(model, UtSystem.getUserTimeMSec() - m_StartMSec);
			return true;
		}

		public bool isFinished()
		{
			if (m_Motion == null) return true;
			int duration = m_Motion.getDurationMSec();
			if (duration < 0) return false;
			return UtSystem.getUserTimeMSec() - m_StartMSec >= duration;
		}

		public void stopAllMotions() { m_Motion = null; }

		/// <summary>Stand-in only: the motion playing now (null when none).</summary>
		public AMotion CurrentMotion { get { return isFinished() ? null : m_Motion; } }
	}
}

namespace live2d.framework
{
	/// <summary>Pose (.json): groups of parts of which one is shown. The stand-in keeps the groups and shows the first part of each.</summary>
	public class L2DPose
	{
		readonly List<string[]> m_Groups = new List<string[]>();

		public static L2DPose load(char[] buf)
		{
			L2DPose pose = new L2DPose();
			if (buf == null) return pose;
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(new string(buf));
			if (json == null) return pose;
			SimpleJSON.JSONNode groups = json["parts_visible"];
			for (int i = 0; i < groups.Count; i++)
			{
				SimpleJSON.JSONNode group = groups[i]["group"];
				string[] ids = new string[group.Count];
				for (int j = 0; j < group.Count; j++) ids[j] = group[j]["id"];
				pose.m_Groups.Add(ids);
			}
			return pose;
		}

		public void updateParam(ALive2DModel model)
		{
			foreach (string[] group in m_Groups)
			{
				for (int i = 0; i < group.Length; i++) model.setPartsOpacity(group[i], i == 0 ? 1f : 0f);
			}
		}
	}
}
