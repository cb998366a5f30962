// Stand-in for the engine's animation, sound and picture components (UnityEngine). Animation is
// plain state with no frames: Animator keeps its parameters, layer weights, speed and the state
// last played per layer; Animation keeps what plays. Clips have only a length and their events
// (time, method name), declared by the scenes as the editor's clip assets would be; when a clip
// plays, each event's method is sent to the object at its time. Sound and pictures keep values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default, Loop }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>A clip of the stand-in: a name, a length and the events it sends.</summary>
		public AnimationClip(string name, float length, params AnimationEvent[] events)
		{
			this.name = name; this.length = length; this.events.AddRange(events);
		}

		/// <summary>A property curve: only "m_Enabled" of a Behaviour and "m_IsActive" of the object, stepped at the keys.</summary>
		public List<Tuple<string, Type, string, AnimationCurve>> curves = new List<Tuple<string, Type, string, AnimationCurve>>();
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(Tuple.Create(relativePath, type, propertyName, curve));
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
	}

	static class ClipPlayer
	{
		/// <summary>Sends the clip's events to the object at their times while the play is current.</summary>
		internal static void Schedule(Component owner, AnimationClip clip, float speed, Func<bool> stillPlaying)
		{
			if (clip == null) return;
			foreach (AnimationEvent e in clip.events)
			{
				float s = speed <= 0 ? 1 : speed;
				EngineHost.Schedule(Time.time + e.time / s, () =>
				{
					if (!owner.destroyed && owner.gameObject.activeInHierarchy && stillPlaying())
						owner.gameObject.SendMessage(e.functionName, null);
				});
			}
			foreach (var curve in clip.curves)
			{
				foreach (Keyframe k in curve.Item4.keys)
				{
					float s = speed <= 0 ? 1 : speed;
					EngineHost.Schedule(Time.time + k.time / s, () =>
					{
						if (owner.destroyed || !stillPlaying()) return;
						Transform t = curve.Item1 == "" ? owner.transform : owner.transform.Find(curve.Item1);
						if (t == null) return;
						if (curve.Item3 == "m_IsActive") t.gameObject.SetActive(k.value != 0);
						else if (t.gameObject.GetComponent(curve.Item2) is Behaviour) ((Behaviour)t.gameObject.GetComponent(curve.Item2)).enabled = k.value != 0;
					});
				}
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
		public override string ToString() { return state; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		/// <summary>The clips the controller holds, by state name.</summary>
		public List<AnimationClip> clips = new List<AnimationClip>();
		/// <summary>Parameter (a trigger, a bool set true, or "!bool" set false) to the state it leads to, where that differs from the parameter's name.</summary>
		public Dictionary<string, string> transitions = new Dictionary<string, string>();
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		[NonSerialized] int playCount;

		public AnimationClip AddClip(string state, float length, params AnimationEvent[] events)
		{
			var c = new AnimationClip(state, length, events);
			clips.Add(c);
			return c;
		}

		public void Play(string state) { Play(state, -1, 0); }
		public void Play(string state, int layer, float normalizedTime)
		{
			if (layer < 0) layer = 0;
			AnimationClip clip = clips.FirstOrDefault(c => c.name == state);
			states[layer] = new AnimatorStateInfo { state = state };
			int mine = ++playCount;
			ClipPlayer.Schedule(this, clip, speed, () => enabled && playCount == mine);
		}

		void Follow(string parameter)
		{
			string state;
			if (transitions.TryGetValue(parameter, out state)) Play(state);
			else if (clips.Any(c => c.name == parameter)) Play(parameter);
		}

		static readonly HashSet<Animator> triggered = new HashSet<Animator>();
		[NonSerialized] List<string> pendingTriggers = new List<string>();
		public void SetTrigger(string name) { parameters[name] = true; pendingTriggers.Add(name); triggered.Add(this); Follow(name); }
		/// <summary>The transitions a trigger starts use it up when the animators update, after Update.</summary>
		internal static void ConsumeTriggers()
		{
			foreach (Animator a in triggered) { foreach (string t in a.pendingTriggers) a.parameters[t] = false; a.pendingTriggers.Clear(); }
			triggered.Clear();
		}
		public void SetBool(string name, bool v) { parameters[name] = v; Follow(v ? name : "!" + name); }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float v) { parameters[name] = v; }
		public void SetLayerWeight(int layer, float w) { layerWeights[layer] = w; }
		public float GetLayerWeight(int layer) { float w; return layerWeights.TryGetValue(layer, out w) ? w : (layer == 0 ? 1 : 0); }
		/// <summary>No cross-fades here: the state a transition leads to is the current one at once.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			AnimatorStateInfo s;
			return states.TryGetValue(layer, out s) ? s : new AnimatorStateInfo();
		}
	}

	public class AnimationState
	{
		public float speed = 1, length, time;
		public WrapMode wrapMode;
		public float normalizedTime { get { return length <= 0 ? 0 : time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> statesByName = new Dictionary<string, AnimationState>();
		[NonSerialized] string playing;
		[NonSerialized] float playStart;
		[NonSerialized] int playCount;

		public void AddClip(AnimationClip c, string name)
		{
			if (c.name != name) c = new AnimationClip(name, c.length, c.events.ToArray()) { wrapMode = c.wrapMode };
			clips.RemoveAll(x => x.name == name);
			clips.Add(c);
			if (clip == null) clip = c;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationClip c = clips.FirstOrDefault(x => x.name == name) ?? (clip != null && clip.name == name ? clip : null);
				if (c == null) return null;
				AnimationState s;
				if (!statesByName.TryGetValue(name, out s)) statesByName[name] = s = new AnimationState { length = c.length, wrapMode = c.wrapMode };
				return s;
			}
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			playing = name; playStart = Time.time; s.time = 0;
			int mine = ++playCount;
			AnimationClip c = clips.FirstOrDefault(x => x.name == name) ?? clip;
			ClipPlayer.Schedule(this, c, s.speed, () => playCount == mine);
			return true;
		}
		public void Sample() { }
		public void Stop() { playing = null; playCount++; }
		public bool isPlaying { get { return playing != null && IsPlaying(playing); } }
		public bool IsPlaying(string name)
		{
			if (playing != name) return false;
			AnimationState s = this[name];
			return s.wrapMode == WrapMode.Loop || (Time.time - playStart) * Math.Max(Math.Abs(s.speed), 1e-3f) < s.length;
		}
		internal override void EngineAwake() { if (playAutomatically && clip != null && enabled) Play(); }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool loop;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing && enabled; } }
		public void Play() { if (enabled) playing = true; }
		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public void SetTextureOffset(string n, Vector2 v) { }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int vertexCount { get { return vertices.Length; } }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			var verts = new List<Vector3>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				verts.AddRange(ci.mesh.vertices.Select(v => ci.transform.MultiplyPoint(v)));
			}
			vertices = verts.ToArray();
		}
	}
	public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; }

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get { return mesh; } }
	}

	public static class Gizmos { public static void DrawWireCube(Vector3 center, Vector3 size) { } }
}
