// Stand-in for the Live2D Cubism 2 SDK for Unity (namespaces live2d and live2d.framework) (no Unity runs here):
// a model that keeps its parameters and part opacities, motions that last their time on the engine's clock,
// pose, physics, eye blink and the SDK's json reader. Nothing is drawn on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static bool Initialized;
		public static void init() { Initialized = true; }
	}

	public static class UtSystem
	{
		public static long getUserTimeMSec() { return (long)(Time.time * 1000f); }
	}

	public class DrawParam
	{
		public float a = 1, r = 1, g = 1, b = 1;
		public void setBaseColor(float alpha, float red, float green, float blue) { a = alpha; r = red; g = green; b = blue; }
	}

	// the model: parameters and parts by id (index = order of first use)
	public class ALive2DModel
	{
		readonly List<string> paramIds = new List<string>();
		readonly List<float> paramValues = new List<float>();
		List<float> savedValues;
		readonly List<string> partIds = new List<string>();
		readonly List<float> partOpacities = new List<float>();
		readonly List<string> drawIds = new List<string>();
		readonly DrawParam drawParam = new DrawParam();
		protected float canvasWidth = 1024, canvasHeight = 1024;

		public int getParamIndex(string id) {
			int i = paramIds.IndexOf(id);
			if (i < 0) { paramIds.Add(id); paramValues.Add(0f); i = paramIds.Count - 1; }
			return i;
		}
		public int getPartsDataIndex(string id) {
			int i = partIds.IndexOf(id);
			if (i < 0) { partIds.Add(id); partOpacities.Add(1f); i = partIds.Count - 1; }
			return i;
		}
		public float getParamFloat(int index) { return index >= 0 && index < paramValues.Count ? paramValues[index] : 0f; }
		public float getParamFloat(string id) { return getParamFloat(getParamIndex(id)); }
		public void setParamFloat(int index, float value) { if (index >= 0 && index < paramValues.Count) paramValues[index] = value; }
		public void setParamFloat(string id, float value) { setParamFloat(getParamIndex(id), value); }
		public void setParamFloat(string id, float value, float weight) {
			int i = getParamIndex(id);
			paramValues[i] = paramValues[i] * (1 - weight) + value * weight;
		}
		public void addToParamFloat(string id, float value, float weight = 1f) { int i = getParamIndex(id); paramValues[i] += value * weight; }
		public void setPartsOpacity(int index, float opacity) { if (index >= 0 && index < partOpacities.Count) partOpacities[index] = opacity; }
		public void setPartsOpacity(string id, float opacity) { setPartsOpacity(getPartsDataIndex(id), opacity); }
		public float getPartsOpacity(int index) { return index >= 0 && index < partOpacities.Count ? partOpacities[index] : 0f; }
		public float getPartsOpacity(string id) { return getPartsOpacity(getPartsDataIndex(id)); }
		public void saveParam() { savedValues = new List<float>(paramValues); }
		public void loadParam() {
			if (savedValues == null) return;
			for (int i = 0; i < savedValues.Count; i++) paramValues[i] = savedValues[i];
		}
		public float getCanvasWidth() { return canvasWidth; }
		public float getCanvasHeight() { return canvasHeight; }
		public DrawParam getDrawParam() { return drawParam; }
		public int getDrawDataIndex(string id) {
			int i = drawIds.IndexOf(id);
			if (i < 0) { drawIds.Add(id); i = drawIds.Count - 1; }
			return i;
		}
		// the model has no meshes here: a draw data's points are the canvas corners
		public float[] getTransformedPoints(int index) {
			return new float[] { 0, 0, canvasWidth, 0, canvasWidth, canvasHeight, 0, canvasHeight };
		}
		public int UpdateCount;
		public void update() { UpdateCount++; }
	}

	public class Live2DModelUnity : ALive2DModel
	{
		int renderMode;
		public int Layer;
		public Matrix4x4 Matrix = Matrix4x4.identity;
		public readonly Dictionary<int, Texture2D> Textures = new Dictionary<int, Texture2D>();
		public int DrawCount;

		// a moc file: its bytes hold the model; the canvas is 1024 x 1024 unless the bytes say "W H" in text
		public static Live2DModelUnity loadModel(byte[] bytes) {
			if (bytes == null) throw new ArgumentNullException("bytes");
			Live2DModelUnity m = new Live2DModelUnity();
			string[] wh = System.Text.Encoding.UTF8.GetString(bytes).Trim().Split(' ');
			float w, h;
			if (wh.Length == 2 && float.TryParse(wh[0], out w) && float.TryParse(wh[1], out h)) { m.canvasWidth = w; m.canvasHeight = h; }
			return m;
		}
		public void setRenderMode(int mode) { renderMode = mode; }
		public int getRenderMode() { return renderMode; }
		public void setLayer(int layer) { Layer = layer; }
		public void setTexture(int no, Texture2D texture) { Textures[no] = texture; }
		// an atlas: the source texture srcIndex is the rect (originX, originY, width, height) of texture dstIndex, in 0..1
		public readonly Dictionary<int, float[]> TextureMaps = new Dictionary<int, float[]>();
		public void setTextureMap(int srcIndex, int dstIndex, float width, float height, float originX, float originY, bool flip) { TextureMaps[srcIndex] = new float[] { dstIndex, originX, originY, width, height }; }
		public void setMatrix(Matrix4x4 m) { Matrix = m; }
		public void draw() { DrawCount++; }
	}

	public abstract class AMotion
	{
		protected int fadeInMsec = 1000, fadeOutMsec = 1000;
		public void setFadeIn(int msec) { fadeInMsec = msec; }
		public void setFadeOut(int msec) { fadeOutMsec = msec; }
		public int getFadeIn() { return fadeInMsec; }
		public int getFadeOut() { return fadeOutMsec; }
		public virtual long DurationMSec { get { return 0; } }
		public virtual void updateParam(ALive2DModel model, float elapsedSec) { }
	}

	// a .mtn file: lines "$fps=30" and "PARAM_ID=v0,v1,..."; its length is the longest curve
	public class Live2DMotion : AMotion
	{
		public readonly Dictionary<string, float[]> Curves = new Dictionary<string, float[]>();
		float fps = 30f;
		public static Live2DMotion loadMotion(byte[] bytes) {
			Live2DMotion m = new Live2DMotion();
			foreach (string raw in System.Text.Encoding.UTF8.GetString(bytes ?? new byte[0]).Split('\n')) {
				string line = raw.Trim();
				if (line.StartsWith("$fps=")) { float.TryParse(line.Substring(5), out m.fps); continue; }
				if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("$")) continue;
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				m.Curves[line.Substring(0, eq)] = line.Substring(eq + 1).Split(',').Select(s => { float f; float.TryParse(s, out f); return f; }).ToArray();
			}
			return m;
		}
		public override long DurationMSec { get { return Curves.Count == 0 ? 0 : (long)(Curves.Values.Max(c => c.Length) * 1000f / fps); } }
		public override void updateParam(ALive2DModel model, float elapsedSec) {
			int frame = (int)(elapsedSec * fps);
			foreach (var c in Curves) if (c.Value.Length > 0) model.setParamFloat(c.Key, c.Value[Math.Min(frame, c.Value.Length - 1)]);
		}
	}

	public class MotionQueueManager
	{
		AMotion current;
		long startTime;
		public int startMotion(AMotion motion, bool autoDelete) {
			current = motion;
			startTime = UtSystem.getUserTimeMSec();
			return 1;
		}
		public bool updateParam(ALive2DModel model) {
			if (current == null) return false;
			current.updateParam(model, (UtSystem.getUserTimeMSec() - startTime) / 1000f);
			if (isFinished()) current = null;
			return true;
		}
		public bool isFinished() { return current == null || UtSystem.getUserTimeMSec() - startTime >= current.DurationMSec; }
		public void stopAllMotions() { current = null; }
	}

	// the SDK's json reader
	public class Value
	{
		readonly JToken token;
		public Value(JToken token) { this.token = token; }
		public Value get(string key) { return this[key]; }
		public Value this[string key] { get { JToken t = token is JObject o ? o[key] : null; return t == null ? null : new Value(t); } }
		public Value this[int index] { get { return new Value(((JArray)token)[index]); } }
		public Dictionary<string, Value> getMap(Dictionary<string, Value> defaultV) {
			if (!(token is JObject o)) return defaultV;
			return o.Properties().ToDictionary(p => p.Name, p => new Value(p.Value));
		}
		public List<Value> getVector(List<Value> defaultV) {
			if (!(token is JArray a)) return defaultV;
			return a.Select(t => new Value(t)).ToList();
		}
		public HashSet<string> keySet() { return new HashSet<string>(((JObject)token).Properties().Select(p => p.Name)); }
		public string toString() { return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None); }
		public override string ToString() { return toString(); }
		public int toInt() { return (int)Convert.ToDouble(toString(), System.Globalization.CultureInfo.InvariantCulture); }
		public float toFloat() { return (float)Convert.ToDouble(toString(), System.Globalization.CultureInfo.InvariantCulture); }
	}

	public static class Json
	{
		public static Value parseFromString(string text) { return new Value(JToken.Parse(text)); }
		public static Value parseFromBytes(char[] buf) { return parseFromString(new string(buf)); }
		public static Value parseFromBytes(byte[] buf) { return parseFromString(System.Text.Encoding.UTF8.GetString(buf)); }
	}
}

namespace live2d.framework
{
	public class L2DPartsParam
	{
		public string id;
		public int paramIndex = -1;
		public int partsIndex = -1;
		public List<L2DPartsParam> link;
		public L2DPartsParam(string id) { this.id = id; }
		public void initIndex(ALive2DModel model) {
			paramIndex = model.getParamIndex("VISIBLE:" + id);
			partsIndex = model.getPartsDataIndex(id);
			model.setParamFloat(paramIndex, 1);
		}
	}

	// 表示パーツのグループ切り替え (the SDK's pose, as the Cubism 2 framework does it)
	public class L2DPose
	{
		protected List<L2DPartsParam[]> partsGroupList = new List<L2DPartsParam[]>();
		protected int fadeInMS = 500;
		long lastTime;
		ALive2DModel lastModel;

		public void updateParam(ALive2DModel model) {
			if (model == null) return;
			if (model != lastModel) initParam(model);
			lastModel = model;
			long cur = UtSystem.getUserTimeMSec();
			float dt = lastTime == 0 ? 0 : (cur - lastTime) / 1000f;
			lastTime = cur;
			foreach (var g in partsGroupList) { normalizePartsOpacityGroup(model, g, dt); copyOpacityOtherParts(model, g); }
		}
		protected void initParam(ALive2DModel model) {
			foreach (var g in partsGroupList) {
				for (int j = 0; j < g.Length; j++) {
					g[j].initIndex(model);
					model.setPartsOpacity(g[j].partsIndex, j == 0 ? 1f : 0f);
					model.setParamFloat(g[j].paramIndex, j == 0 ? 1f : 0f);
					if (g[j].link != null) foreach (var l in g[j].link) l.initIndex(model);
				}
			}
		}
		protected void normalizePartsOpacityGroup(ALive2DModel model, L2DPartsParam[] group, float deltaTimeSec) {
			int visible = -1;
			float opacity = 1f;
			for (int i = 0; i < group.Length; i++) {
				if (group[i].partsIndex < 0) continue;
				if (model.getParamFloat(group[i].paramIndex) != 0) {
					if (visible >= 0) break;
					visible = i;
					opacity = model.getPartsOpacity(group[i].partsIndex);
					opacity += fadeInMS <= 0 ? 1f : deltaTimeSec / (fadeInMS / 1000f);
					if (opacity > 1) opacity = 1;
				}
			}
			if (visible < 0) { visible = 0; opacity = 1; }
			for (int i = 0; i < group.Length; i++) {
				if (group[i].partsIndex < 0) continue;
				model.setPartsOpacity(group[i].partsIndex, i == visible ? opacity : Math.Min(model.getPartsOpacity(group[i].partsIndex), 1f - opacity));
			}
		}
		protected void copyOpacityOtherParts(ALive2DModel model, L2DPartsParam[] group) {
			foreach (var p in group) {
				if (p.link == null || p.partsIndex < 0) continue;
				float o = model.getPartsOpacity(p.partsIndex);
				foreach (var l in p.link) if (l.partsIndex >= 0) model.setPartsOpacity(l.partsIndex, o);
			}
		}
		protected void addPartsGroup(L2DPartsParam[] group) { partsGroupList.Add(group); }

		public static L2DPose load(byte[] buf) { return load(System.Text.Encoding.UTF8.GetString(buf).ToCharArray()); }
		public static L2DPose load(char[] buf) {
			L2DPose ret = new L2DPose();
			Value json = Json.parseFromBytes(buf);
			if (json.getMap(null).ContainsKey("fade_in")) ret.fadeInMS = json.get("fade_in").toInt();
			foreach (Value g in json.get("parts_visible").getVector(null)) {
				List<L2DPartsParam> parts = new List<L2DPartsParam>();
				foreach (Value p in g.get("group").getVector(null)) {
					L2DPartsParam pp = new L2DPartsParam(p.get("id").toString());
					if (p.getMap(null).ContainsKey("link")) pp.link = p.get("link").getVector(null).Select(l => new L2DPartsParam(l.toString())).ToList();
					parts.Add(pp);
				}
				ret.addPartsGroup(parts.ToArray());
			}
			return ret;
		}
	}

	// まばたき: closes the eyes every few seconds
	public class L2DEyeBlink
	{
		long nextBlink;
		public void updateParam(ALive2DModel model) {
			long t = UtSystem.getUserTimeMSec();
			if (nextBlink == 0) nextBlink = t + 3000;
			float open = t >= nextBlink && t < nextBlink + 200 ? 0f : 1f;
			if (t >= nextBlink + 200) nextBlink = t + 3000;
			model.setParamFloat("PARAM_EYE_L_OPEN", open);
			model.setParamFloat("PARAM_EYE_R_OPEN", open);
		}
	}

	public class L2DExpressionMotion : AMotion
	{
		public readonly Dictionary<string, float> Params = new Dictionary<string, float>();
		public static L2DExpressionMotion loadJson(string text) {
			L2DExpressionMotion m = new L2DExpressionMotion();
			Value json = Json.parseFromString(text);
			List<Value> ps = json.get("params") == null ? null : json.get("params").getVector(null);
			if (ps != null) foreach (Value p in ps) m.Params[p.get("id").toString()] = p.get("val").toFloat();
			return m;
		}
		public override void updateParam(ALive2DModel model, float elapsedSec) {
			foreach (var p in Params) model.setParamFloat(p.Key, p.Value);
		}
	}

	// 物理演算: the hair and cloth parameters follow the head angle
	public class L2DPhysics
	{
		public readonly List<string> Targets = new List<string>();
		public static L2DPhysics load(string text) {
			L2DPhysics p = new L2DPhysics();
			Value json = Json.parseFromString(text);
			List<Value> hair = json.get("physics_hair") == null ? null : json.get("physics_hair").getVector(null);
			if (hair != null) foreach (Value h in hair) foreach (Value t in h.get("targets").getVector(new List<Value>())) p.Targets.Add(t.get("id").toString());
			return p;
		}
		public void updateParam(ALive2DModel model) {
			float angle = model.getParamFloat("PARAM_ANGLE_X");
			foreach (string t in Targets) model.setParamFloat(t, angle / 30f);
		}
	}

	public class L2DModelMatrix
	{
		float[] tr = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
		readonly float width, height;
		public L2DModelMatrix(float w, float h) { width = w; height = h; }
		public void setWidth(float w) { float s = w / width; tr[0] = s; tr[5] = s; }
		public void setHeight(float h) { float s = h / height; tr[0] = s; tr[5] = s; }
		public void setCenterPosition(float x, float y) { tr[12] = x - width * tr[0] / 2; tr[13] = y - height * tr[5] / 2; }
		public float[] getArray() { return tr; }
	}
}
