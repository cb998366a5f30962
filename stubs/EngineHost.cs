// Stand-in for the engine's runtime (UnityEngine): the world of objects, the frame loop in
// simulated time (1/60 s a frame), Awake/Start/Update/FixedUpdate/LateUpdate called by name,
// coroutines, Invoke, delayed destruction, Instantiate's deep copy and scene loading with
// DontDestroyOnLoad. Scenes are registered by index and name with the code that builds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Every frame is run as a fixed step of this length, unlike Unity, whose frame time is
		/// measured from the real clock.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static int building;
		static float fixedAccumulator;
		internal static int pendingLevel = -1;
		internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		internal static bool quitRequested;

		class Timer
		{
			public float at, rate = -1; public Action action; public MonoBehaviour owner; public string method; public bool endOfFrame;
		}

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		public static int SceneIndex(string name) { return scenes.Where(s => s.Value.Key == name).Select(s => s.Key).DefaultIfEmpty(-1).First(); }
		public static string SceneName(int index) { return scenes.ContainsKey(index) ? scenes[index].Key : ""; }
		public static bool QuitRequested { get { return quitRequested; } }

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToList(); }
		/// <summary>Every live object, active or not, for the command loop's lookups.</summary>
		public static IEnumerable<GameObject> AllObjects() { return Objects(); }

		/// <summary>
		/// Takes an object built in a scene out of the world and keeps it as a prefab asset: it never
		/// runs, is not found, and Instantiate makes live copies of it.
		/// </summary>
		public static GameObject MakePrefab(GameObject go) { go.isAsset = true; return go; }

		// ---------- life cycle ----------

		internal static void Activate(Component c)
		{
			// Activating a script here only calls Awake, and only once, and Deactivate only stops
			// coroutines; OnEnable and OnDisable are never called, unlike Unity, which calls
			// OnEnable after Awake and on each reactivation, and OnDisable on deactivation.
			if (c.destroyed || c.gameObject.transform.root.gameObject.isAsset) return;
			if (building > 0) { if (!pending.Contains(c)) pending.Add(c); return; }
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				c.EngineAwake();
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				live.Add(mb);
				Call(mb, "Awake", null);
			}
		}

		internal static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !mb.awoken) return;
			foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
		}

		/// <summary>Runs code that builds objects; their Awake waits until it ends.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) FlushPending();
		}

		static void FlushPending()
		{
			while (pending.Count > 0)
			{
				var list = pending.ToList();
				pending.Clear();
				foreach (Component c in list)
					if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
			}
		}

		// ---------- reflection calls by name ----------

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type t, string name, object arg)
		{
			string key = t.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && found == null; k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
					{
						if (found == null || ps.Length == 1) found = m;
					}
				}
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a script's method by name as the engine does (private ones too).</summary>
		public static object Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg);
			if (m == null) return null;
			object result;
			try
			{
				result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + mb.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
				return null;
			}
			// An Awake that returns an IEnumerator is run as a coroutine here, unlike Unity, where
			// Awake cannot be a coroutine.
			if (result is IEnumerator && (name == "Start" || name == "Awake" || name == "OnLevelWasLoaded" || name.StartsWith("OnTrigger") || name.StartsWith("OnCollision")))
				StartCoroutine(mb, (IEnumerator)result);
			return result;
		}

		internal static void SendMessage(GameObject go, string method, object arg)
		{
			foreach (Component c in go.components.ToList())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) Call(mb, method, arg);
			}
		}

		/// <summary>Sends a message to every live script (OnApplicationPause, OnLevelWasLoaded).</summary>
		public static void Broadcast(string method, object arg)
		{
			foreach (MonoBehaviour mb in live.ToList())
				if (!mb.destroyed && mb.gameObject.activeInHierarchy && FindMethod(mb.GetType(), method, arg) != null) Call(mb, method, arg);
		}

		// ---------- coroutines and timers ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			running.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.Stop(); return; }
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.Log(ex.GetType().Name + ": " + ex.Message + " (coroutine of " + co.owner.GetType().Name + ")\n" + ex.StackTrace);
					co.Stop();
					return;
				}
				if (!more) { co.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitingOn = y;
				if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			// A yielded WWW counts as ready at the first check, once Finish is called on it,
			// unlike Unity, which resumes the coroutine only when the download is done.
			if (w is WWW) { ((WWW)w).Finish(); return true; }
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToList())
			{
				if (co.done) { running.Remove(co); continue; }
				if (co.owner.destroyed) { co.Stop(); running.Remove(co); continue; }
				if (Ready(co, endOfFrame)) { co.waitingOn = null; Step(co); }
			}
			running.RemoveAll(c => c.done);
		}

		internal static void Invoke(MonoBehaviour mb, string method, float time, float rate)
		{
			timers.Add(new Timer { at = Time.time + time, rate = rate, owner = mb, method = method });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			timers.RemoveAll(t => t.owner == mb && t.method != null && (method == null || t.method == method));
		}

		/// <summary>Runs an action at a game time (after Update; at the end of the frame if asked).</summary>
		public static void Schedule(float at, Action action, bool endOfFrame = false)
		{
			timers.Add(new Timer { at = at, action = action, endOfFrame = endOfFrame });
		}

		static void RunTimers(bool endOfFrame)
		{
			foreach (Timer t in timers.Where(t => t.endOfFrame == endOfFrame && Time.time >= t.at - 1e-5f).OrderBy(t => t.at).ToList())
			{
				if (!timers.Contains(t)) continue;
				if (t.owner != null)
				{
					if (t.owner.destroyed) { timers.Remove(t); continue; }
					if (t.rate > 0) t.at += t.rate; else timers.Remove(t);
					if (t.owner.gameObject.activeInHierarchy) Call(t.owner, t.method, null);
				}
				else
				{
					timers.Remove(t);
					t.action();
				}
			}
		}

		// ---------- destruction ----------

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (GameObject g in go.Subtree().Reverse().ToList())
				{
					foreach (Component c in g.components.ToList()) DestroyComponent(c);
				}
				foreach (GameObject g in go.Subtree().ToList()) { g.destroyed = true; objects.Remove(g); }
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				return;
			}
			Component comp = o as Component;
			if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			// No OnDisable or OnDestroy is called on a destroyed script in this stub, unlike
			// Unity, which calls OnDestroy on scripts that had been awoken.
			if (mb != null && mb.awoken)
			{
				foreach (Coroutine co in mb.coroutines.ToList()) co.Stop();
				live.Remove(mb);
				timers.RemoveAll(t => t.owner == mb);
			}
			c.destroyed = true;
			Physics.Forget(c);
		}

		// ---------- Instantiate ----------

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(source, map);
				copy.name = source.name + "(Clone)";
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				foreach (var pair in map.ToList())
					if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			});
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer;
			go.SetActive(src.activeSelf);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.parentTransform = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// Only public fields of script types are copied, so a private field marked
					// SerializeField keeps its initial value in the copy, unlike Unity's
					// Instantiate, which copies it.
					if (!engineType && !f.IsPublic) continue;
					if (t == typeof(Transform) && (f.Name == "localPosition" || f.Name == "localRotation" || f.Name == "localScale")) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
			to.EngineAdded();
			if (to.gameObject.activeInHierarchy) Activate(to);
		}

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in l) n.Add(CloneValue(e, map));
				return n;
			}
			// A dictionary is copied into a new dictionary with the same entries, unlike Unity,
			// which does not serialize dictionaries, so its Instantiate leaves them as the field
			// initializer makes them.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return Activator.CreateInstance(t, v);
			// Any other object, such as an instance of a serializable class, is shared by
			// reference with the original here, unlike Unity, which gives the copy its own
			// instance of a serializable class.
			return v;
		}

		// ---------- the frame ----------

		/// <summary>
		/// The game loop's task scheduler: code run through it (the command loop) has it as
		/// TaskScheduler.Current, so the continuations that scripts chain on tasks run at the next
		/// frame on the game loop, not on another thread.
		/// </summary>
		public static readonly FrameScheduler Scheduler = new FrameScheduler();

		public class FrameScheduler : System.Threading.Tasks.TaskScheduler
		{
			readonly List<System.Threading.Tasks.Task> queued = new List<System.Threading.Tasks.Task>();
			protected override void QueueTask(System.Threading.Tasks.Task task) { lock (queued) queued.Add(task); }
			protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool wasQueued) { return TryExecuteTask(task); }
			protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() { lock (queued) return queued.ToList(); }
			internal void RunQueued()
			{
				List<System.Threading.Tasks.Task> now;
				lock (queued) { now = queued.ToList(); queued.Clear(); }
				foreach (var t in now) TryExecuteTask(t);
			}
			/// <summary>Runs the action on this thread with this scheduler as the current one.</summary>
			public void Run(Action action)
			{
				var task = new System.Threading.Tasks.Task(action);
				task.RunSynchronously(this);
				if (task.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
			}
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Scheduler.RunQueued();
			foreach (MonoBehaviour mb in live.ToList())
			{
				if (mb.started || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Call(mb, "Start", null);
			}
			fixedAccumulator += Time.deltaTime;
			while (Time.deltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			CallAll("Update");
			RunTimers(false);
			ResumeCoroutines(false);
			Animator.ConsumeTriggers();
			CallAll("LateUpdate");
			ResumeCoroutines(true);
			RunTimers(true);
			Input.EndFrame();
			LoadPending();
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in live.ToList())
				if (mb.started && mb.isActiveAndEnabled) Call(mb, method, null);
		}

		static void LoadPending()
		{
			foreach (AsyncOperation op in asyncLoads.ToList())
			{
				if (!op.allowSceneActivation) continue;
				asyncLoads.Remove(op);
				LoadNow(op.level);
				op.isDone = true;
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadNow(level);
			}
		}

		/// <summary>Replaces the scene: all but the kept objects go, the new scene is built.</summary>
		public static void LoadNow(int level)
		{
			if (!scenes.ContainsKey(level)) { Debug.Log("Scene " + level + " is not registered"); return; }
			foreach (GameObject go in objects.ToList())
				if (go.transform.parentTransform == null && !go.keptOnLoad && !go.destroyed) DestroyNow(go);
			asyncLoads.Clear();
			Application.loadedLevel = level;
			Time.levelLoadTime = Time.time;
			Build(scenes[level].Value);
			Broadcast("OnLevelWasLoaded", level);
			AndroidJavaObject.SceneLoaded(level);
		}

		/// <summary>Clears the world and time, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) if (!go.destroyed) DestroyNow(go);
			objects.Clear(); live.Clear(); pending.Clear(); running.Clear(); timers.Clear(); asyncLoads.Clear();
			pendingLevel = -1; quitRequested = false; fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
		}
	}
}
