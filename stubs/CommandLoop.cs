// Stand-in for the phone's screen and the engine's player loop: loads scene 0 and reads the
// player's commands, one a line (wait, tap, swipe, drag, key, pause, resume, load, show, quit),
// turning them into frames of simulated time with Input set as a finger or key would set it;
// RANDOM_SEED, when set, seeds Random so that a run can be repeated.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Starts the game at scene 0, optionally seeding Random from RANDOM_SEED, then reads commands
	/// line by line and turns each into simulated frames. Fingers always start at the screen centre
	/// and move in even steps. A drag that names a ScrollRect also moves that scroll view directly.
	/// </summary>
	public static class CommandLoop
	{
		static Vector2 Center { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

		/// <summary>Starts the game at scene 0 and plays the commands until quit or the input ends.</summary>
		public static void Run(TextReader input)
		{
			string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
			if (seed != null) Random.InitState(int.Parse(seed));
			EngineHost.Scheduler.Run(() =>
			{
				EngineHost.LoadNow(0);
				EngineHost.Frame();
				string line;
				while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
					Execute(line);
			});
		}

		static void Frames(int n) { for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Frame(); }

		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>Carries out one command.</summary>
		public static void Execute(string line)
		{
			string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return;
			string rest = a.Length > 1 ? line.Trim().Substring(a[0].Length).Trim() : null;
			switch (a[0])
			{
				case "wait": Frames((int)Math.Round(Number(a[1]) / EngineHost.FrameTime)); break;
				case "tap":
					if (rest == null) Finger(Vector2.zero, 1, null);
					else Tap(rest);
					break;
				case "swipe":
					Vector2 d = a[1] == "left" ? new Vector2(-200, 0) : a[1] == "right" ? new Vector2(200, 0) : a[1] == "up" ? new Vector2(0, 200) : new Vector2(0, -200);
					Finger(d, 1, null);
					break;
				case "drag":
					Finger(new Vector2(Number(a[1]), Number(a[2])), 10, a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
					break;
				case "key":
					KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
					Input.SetKey(k, true); Frames(1);
					Input.SetKey(k, false); Frames(1);
					break;
				case "pause": EngineHost.Broadcast("OnApplicationPause", true); Frames(1); break;
				case "resume": EngineHost.Broadcast("OnApplicationPause", false); Frames(1); break;
				case "load": Application.LoadLevel(rest); Frames(1); break;
				case "show": if (rest == null) ShowScene(); else ShowObject(rest); break;
				case "quit": Application.Quit(); break;
				default: Debug.Log("unknown command: " + line); break;
			}
		}

		/// <summary>A finger put down in the middle, moved by delta over the given frames, lifted.</summary>
		static void Finger(Vector2 delta, int moves, string scrollName)
		{
			ScrollRect scroll = null;
			if (scrollName != null)
			{
				GameObject go = Find(scrollName);
				scroll = go != null ? go.GetComponent<ScrollRect>() : null;
				if (scroll == null) { Debug.Log("no scroll view " + scrollName); return; }
			}
			Vector2 pos = Center;
			Input.SetPointer(TouchPhase.Began, pos, Vector2.zero);
			Frames(1);
			Vector2 step = delta / moves;
			for (int i = 0; i < moves; i++)
			{
				pos += step;
				if (scroll != null)
				{
					scroll.velocity = step / EngineHost.FrameTime;
					scroll.normalizedPosition = new Vector2(Mathf.Clamp01(scroll.normalizedPosition.x - step.x / 1000f), Mathf.Clamp01(scroll.normalizedPosition.y - step.y / 1000f));
					scroll.onValueChanged.Invoke(scroll.normalizedPosition);
				}
				Input.SetPointer(TouchPhase.Moved, pos, step);
				Frames(1);
			}
			Input.SetPointer(TouchPhase.Ended, pos, Vector2.zero);
			Frames(1);
			if (scroll != null) scroll.velocity = Vector2.zero;
		}

		static GameObject Find(string name)
		{
			var all = EngineHost.AllObjects().Where(g => g.name == name).ToList();
			return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
		}

		static void Tap(string name)
		{
			GameObject go = EngineHost.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			if (go == null) { Debug.Log("no active object " + name); return; }
			Button b = go.GetComponent<Button>();
			if (b != null)
			{
				if (Reachable(b))
				{
					// Unlike Unity, a tap calls onClick directly: there is no EventSystem raycast,
					// and the pointer position plays no part. Exceptions thrown by the handler are
					// logged instead of stopping the loop.
					try { b.onClick.Invoke(); }
					catch (Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message + " (" + name + ".onClick)\n" + e.StackTrace); }
				}
				else Debug.Log(name + " is not interactable");
			}
			else
			{
				// A tap on an object without a Button sends OnMouseDown and OnMouseUp even when
				// the object has no collider, whereas Unity sends them only for mouse input over a
				// collider.
				go.SendMessage("OnMouseDown", null);
				go.SendMessage("OnMouseUp", null);
			}
			Frames(1);
		}

		static void ShowScene()
		{
			Debug.Log("scene: " + Application.loadedLevelName);
			foreach (GameObject go in EngineHost.AllObjects().Where(g => g.activeInHierarchy))
			{
				Text t = go.GetComponent<Text>();
				if (t != null && t.enabled) Debug.Log(go.name + ": " + t.text);
			}
			foreach (GameObject go in EngineHost.AllObjects().Where(g => g.activeInHierarchy))
			{
				Button b = go.GetComponent<Button>();
				if (b != null && Reachable(b)) Debug.Log("button: " + go.name);
			}
		}

		/// <summary>An enabled, interactable button that no CanvasGroup on it or a parent keeps from touches.</summary>
		static bool Reachable(Button b)
		{
			for (Transform t = b.transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && (!g.interactable || !g.blocksRaycasts)) return false;
			}
			return b.enabled && b.interactable;
		}

		static void ShowObject(string name)
		{
			GameObject go = Find(name);
			if (go == null) { Debug.Log("no object " + name); return; }
			Debug.Log(go.name + " at " + go.transform.position + (go.activeInHierarchy ? " active" : " inactive"));
			foreach (Component c in go.components)
			{
				if (c is Transform) continue;
				bool script = c.GetType().Assembly != typeof(Object).Assembly;
				var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | (script ? BindingFlags.Static | BindingFlags.DeclaredOnly : 0))
					.Where(f => script || f.DeclaringType.Assembly == typeof(Object).Assembly);
				string values = string.Join(", ", fields.Select(f => f.Name + "=" + Describe(f.GetValue(c))));
				if (c is AudioSource) values += ", isPlaying=" + ((AudioSource)c).isPlaying;
				if (c is Animation) values += ", isPlaying=" + ((Animation)c).isPlaying;
				if (c is MeshFilter && ((MeshFilter)c).mesh != null) values += ", vertexCount=" + ((MeshFilter)c).mesh.vertexCount;
				if (c is Behaviour) values += ", enabled=" + ((Behaviour)c).enabled;
				Debug.Log("  " + c.GetType().Name + ": " + values);
			}
			RectTransform t = (RectTransform)go.transform;
			if (t.rotation != Quaternion.identity || t.anchoredPosition != Vector2.zero)
				Debug.Log("  Transform: rotation=" + t.eulerAngles + ", anchoredPosition=" + t.anchoredPosition);
		}

		static string Describe(object v)
		{
			if (v == null) return "null";
			if (v is Object) return (Object)v ? ((Object)v).name : "null";
			if (v is string) return "\"" + v + "\"";
			if (v is IEnumerable) return "[" + string.Join(" ", ((IEnumerable)v).Cast<object>().Take(30).Select(Describe)) + "]";
			if (v is float) return ((float)v).ToString(CultureInfo.InvariantCulture);
			return v.ToString();
		}
	}
}
