// The host's scene kit (not part of the game): small helpers that make objects with components, as a
// scene file would, and a filler for the reference fields a scene would have set in Unity's editor.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneKit
{
	/// <summary>
	/// A new object under parent with the components, in order. It gets a RectTransform when the parent
	/// has one or a component is a UI one. Under an inactive parent no Awake runs until activation.
	/// </summary>
	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent == null) go.SetActive(false);
		if (parent is RectTransform || Array.Exists(components, IsUI)) go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var t in components)
			if (t != typeof(RectTransform)) go.AddComponent(t);
		return go;
	}

	/// <summary>A new object under parent with one component, returned.</summary>
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		var go = Make(name, parent, typeof(T));
		return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : go.GetComponent<T>();
	}

	/// <summary>n new objects named name0, name1, ... with one component each.</summary>
	public static T[] Many<T>(string name, Transform parent, int n) where T : Component
	{
		var a = new T[n];
		for (int i = 0; i < n; i++) a[i] = Add<T>(name + i, parent);
		return a;
	}

	/// <summary>n new objects named name0, name1, ... with no component.</summary>
	public static GameObject[] Objects(string name, Transform parent, int n)
	{
		var a = new GameObject[n];
		for (int i = 0; i < n; i++) a[i] = Make(name + i, parent);
		return a;
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>A Text filled from the localization table (LocalizedText).</summary>
	public static Text Localized(string name, Transform parent, string section, int index)
	{
		var t = Label(name, parent);
		var l = t.gameObject.AddComponent<LocalizedText>();
		l.section = section;
		l.index = index;
		return t;
	}

	/// <summary>A button (Image and Button) whose click runs the action, as the inspector's OnClick list.</summary>
	public static Button Tap(string name, Transform parent, UnityAction action)
	{
		var go = Make(name, parent, typeof(Image), typeof(Button));
		var b = go.GetComponent<Button>();
		if (action != null) b.onClick.AddListener(action);
		return b;
	}

	/// <summary>Adds a Button running the action to an existing object.</summary>
	public static Button Tap(GameObject go, UnityAction action)
	{
		var b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		b.onClick.AddListener(action);
		return b;
	}

	/// <summary>Placeholder art: n sprites named name0, name1, ...</summary>
	public static Sprite[] Sprites(string name, int n)
	{
		var a = new Sprite[n];
		for (int i = 0; i < n; i++) a[i] = new Sprite(name + i);
		return a;
	}

	/// <summary>A linear curve through the points (time, value, time, value, ...).</summary>
	public static AnimationCurve Curve(params float[] points)
	{
		var keys = new Keyframe[points.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
		return new AnimationCurve(keys);
	}

	/// <summary>
	/// For each null reference field of the component (public or [SerializeField], not [NonSerialized] or
	/// [HideInInspector], of type GameObject or a Component; arrays excluded), a child object named after the
	/// field, with that component. A game component made this way is filled in turn. Fields named in except
	/// stay as they are (the code expects them null, or sets them itself).
	/// </summary>
	public static T Fill<T>(T c, params string[] except) where T : Component
	{
		for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameControl).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector))) continue;
				if (Array.IndexOf(except, f.Name) >= 0) continue;
				Type ft = f.FieldType;
				if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
				if (f.GetValue(c) as UnityEngine.Object != null) continue;
				Component made = null;
				if (ft == typeof(GameObject)) f.SetValue(c, Make(f.Name, c.transform));
				else f.SetValue(c, made = Add(f.Name, c.transform, ft));
				if (made != null && made.GetType().Assembly == typeof(GameControl).Assembly) Fill(made);
			}
		return c;
	}

	static Component Add(string name, Transform parent, Type type)
	{
		var go = Make(name, parent, type);
		return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type);
	}

	static bool IsUI(Type t) =>
		typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t) || typeof(ScrollRect).IsAssignableFrom(t) ||
		typeof(CanvasGroup).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || typeof(CanvasScaler).IsAssignableFrom(t) ||
		typeof(RectTransform).IsAssignableFrom(t) || typeof(IPointerClickHandler).IsAssignableFrom(t);

	/// <summary>The path of an object from its root, names joined by '/'.</summary>
	public static string PathOf(GameObject go)
	{
		string p = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}
}
