// Stand-in for Unity's JsonUtility: not the engine; only the members the game's scripts call
// (FromJson; FromJsonOverwrite fills Resources' ScriptableObject data).
// Fields are read as Unity serializes them: instance fields that are public or [SerializeField], not
// [NonSerialized], const, static or readonly, of the class and its bases (not the engine's own base
// classes). Values: strings, bools, numbers, List<T> and nested classes marked [Serializable], the kinds
// the game's data holds. A key that is missing leaves the field as the constructor set it; unknown
// keys are ignored; a value of the wrong kind leaves the field alone.
// References to engine objects (UnityEngine.Object fields, e.g. AudioClip), which Unity keeps as
// asset references, are written here as the asset's name and give a blank object of the field's type:
//   "clip": "button"                                  a blank AudioClip named "button", 1 s long
//   "clip": {"name": "music", "length": 42.5}        a blank AudioClip with that name and length
//   "clip": null                                      no clip
// Within one document the same type and name give the same object (the first one's length counts).
// Components and GameObjects cannot exist outside a scene, so a reference to one stays null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			using (JsonDocument doc = Parse(json))
			{
				object target = NewInstance(typeof(T));
				ReadObjectInto(doc.RootElement, target, typeof(T), new Dictionary<(Type, string), Object>());
				return (T)target;
			}
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument doc = Parse(json))
				ReadObjectInto(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), new Dictionary<(Type, string), Object>());
		}

		// ---- reading ----

		static readonly object Skip = new object();
		static readonly Assembly engine = typeof(Object).Assembly;

		// The data files start with a comment.
		static JsonDocument Parse(string json) =>
			JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });

		static object NewInstance(Type type)
		{
			try { return Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
		}

		static List<FieldInfo> SerializedFields(Type t)
		{
			var list = new List<FieldInfo>();
			for (Type c = t; c != null && c != typeof(object); c = c.BaseType)
			{
				// The engine's own classes (Object, Component, MonoBehaviour ...) hold no data of the game's.
				if (c.Assembly == engine && typeof(Object).IsAssignableFrom(c)) break;
				foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					list.Add(f);
				}
			}
			return list;
		}

		static void ReadObjectInto(JsonElement obj, object target, Type type, Dictionary<(Type, string), Object> named)
		{
			if (obj.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in SerializedFields(type))
			{
				if (!obj.TryGetProperty(f.Name, out JsonElement v)) continue;
				object value = ReadValue(v, f.FieldType, named);
				if (value != Skip) f.SetValue(target, value);
			}
		}

		static object ReadValue(JsonElement v, Type t, Dictionary<(Type, string), Object> named)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? Skip : null;

			if (t == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : Skip;
			if (t == typeof(bool))
			{
				if (v.ValueKind == JsonValueKind.True) return true;
				if (v.ValueKind == JsonValueKind.False) return false;
				return Skip;
			}
			if (t.IsPrimitive)
				return ReadNumber(v, t);

			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (v.ValueKind != JsonValueKind.Array) return Skip;
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray())
				{
					object x = ReadValue(item, et, named);
					list.Add(x == Skip ? (et.IsValueType ? Activator.CreateInstance(et) : null) : x);
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t))
				return ReadReference(v, t, named);

			if (!t.IsDefined(typeof(SerializableAttribute), false) || v.ValueKind != JsonValueKind.Object) return Skip;
			object inner = NewInstance(t);
			ReadObjectInto(v, inner, t, named);
			return inner;
		}

		static object ReadNumber(JsonElement v, Type t)
		{
			if (v.ValueKind != JsonValueKind.Number) return Skip;
			try
			{
				if (t == typeof(float)) return (float)v.GetDouble();
				if (t == typeof(double)) return v.GetDouble();
				if (v.TryGetInt64(out long l)) return Convert.ChangeType(l, t);
				return Convert.ChangeType(Math.Truncate(v.GetDouble()), t);
			}
			catch (OverflowException) { return Skip; }
			catch (InvalidCastException) { return Skip; }
			catch (FormatException) { return Skip; }
		}

		// An engine object named by the data: a blank one of the field's type (see the top of the file).
		static object ReadReference(JsonElement v, Type t, Dictionary<(Type, string), Object> named)
		{
			string name;
			float length = -1f;
			if (v.ValueKind == JsonValueKind.String) name = v.GetString();
			else if (v.ValueKind == JsonValueKind.Object)
			{
				name = v.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String ? n.GetString() : "";
				if (v.TryGetProperty("length", out JsonElement len) && len.ValueKind == JsonValueKind.Number) length = (float)len.GetDouble();
			}
			else return Skip;

			if (named.TryGetValue((t, name), out Object known)) return known;
			if (t.IsAbstract || t == typeof(Object) || typeof(Component).IsAssignableFrom(t) || typeof(GameObject).IsAssignableFrom(t))
				return null;
			Object blank;
			try { blank = (Object)Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return null; }
			blank.name = name;
			if (blank is AudioClip clip && length >= 0f) clip.SetLength(length);
			named[(t, name)] = blank;
			return blank;
		}
	}
}
