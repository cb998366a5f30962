// Stand-in for the engine's camera and UI (UnityEngine, UnityEngine.UI, UnityEngine.Events): the
// components keep their values and nothing is drawn. A Button's onClick holds the handlers the
// scenes wire to it, as the editor's inspector would; the command loop clicks it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, offsetMin, offsetMax;
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public bool interactable = true, blocksRaycasts = true;
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Screen pixels to world: the point at depth p.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float half = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
			float x = (p.x - Screen.width / 2f) / (Screen.height / 2f) * half;
			float y = (p.y - Screen.height / 2f) / (Screen.height / 2f) * half;
			return transform.position + transform.rotation * new Vector3(x, y, p.z);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T>(T arg);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> a) { listeners.Add(a); }
		public void Invoke(T arg) { foreach (UnityAction<T> a in listeners.ToArray()) a(arg); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite, overrideSprite;
		public float fillAmount = 1;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		/// <summary>
		/// This stub gives the Image component on the same object, unlike Unity, where image is the
		/// Selectable's targetGraphic cast to Image.
		/// </summary>
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : Behaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public Vector2 velocity;
		/// <summary>
		/// This stub keeps normalizedPosition as a plain field, so setting it moves nothing, unlike
		/// Unity, where it is computed from and moves the content.
		/// </summary>
		public Vector2 normalizedPosition = new Vector2(0, 1);
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}
}
