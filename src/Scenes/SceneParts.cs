/*
 * The small parts every scene is made of: a named child object, a button wired to its handler,
 * a text label and a picture.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneParts {

	public static Button AddButton(Transform parent, string name, UnityAction click) {
		return Press(Child(parent, name), click);
	}

	/// <summary>Makes the object a button (with a picture, unless it has one) wired to its handler.</summary>
	public static Button Press(GameObject button, UnityAction click) {
		if (button.GetComponent<Image>() == null) button.AddComponent<Image>();
		Button b = button.AddComponent<Button>();
		b.onClick.AddListener(click);
		return b;
	}

	public static Text Label(Transform parent, string name, string text) {
		Text label = Child(parent, name).AddComponent<Text>();
		label.text = text;
		return label;
	}

	public static Image Picture(Transform parent, string name) {
		return Child(parent, name).AddComponent<Image>();
	}

	public static GameObject Child(Transform parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent);
		return child;
	}
}
