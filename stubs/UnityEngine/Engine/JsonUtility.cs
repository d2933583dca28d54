// Stand-in for UnityEngine.JsonUtility: real JSON of what Unity serializes — public and [SerializeField] fields
// (not properties) of [Serializable] classes and structs, arrays and List<T> of them, primitives, strings and enums
// (as numbers). Unity object references are written as {"instanceID":n} and read back as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			var type = obj.GetType();
			if (type.IsPrimitive || obj is string || type.IsEnum || type.IsArray || obj is IList)
				throw new ArgumentException("JSON must represent an object type.");
			using (var stream = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					WriteObject(w, obj, type);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
			var target = Create(type);
			using (var doc = JsonDocument.Parse(json))
				return ReadObject(doc.RootElement, target, type);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
				return;
			using (var doc = JsonDocument.Parse(json))
				ReadObject(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType());
		}

		static object Create(Type type)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}

		static bool IsSerializableType(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0 || t.Assembly == typeof(Object).Assembly;

		// The fields Unity serializes, base class first.
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ValueType); t = t.BaseType)
				chain.Insert(0, t);
			foreach (var t in chain)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral)
						continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (!Supported(f.FieldType))
						continue;
					yield return f;
				}
		}

		static Type ElementType(Type t) =>
			t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static bool Supported(Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
				return true;
			var element = ElementType(t);
			if (element != null)
				return ElementType(element) == null && Supported(element);
			if (t == typeof(Rect) || t == typeof(Bounds))
				return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return false;
			if (t.IsAbstract || t.IsInterface || t == typeof(object) || t == typeof(decimal) || t == typeof(DateTime))
				return false;
			return IsSerializableType(t);
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type type)
		{
			w.WriteStartObject();
			if (type == typeof(Rect))
			{
				var r = (Rect)obj;
				w.WriteNumber("x", r.x);
				w.WriteNumber("y", r.y);
				w.WriteNumber("width", r.width);
				w.WriteNumber("height", r.height);
			}
			else if (type == typeof(Bounds))
			{
				var b = (Bounds)obj;
				w.WritePropertyName("m_Center");
				WriteValue(w, b.center, typeof(Vector3));
				w.WritePropertyName("m_Extent");
				WriteValue(w, b.extents, typeof(Vector3));
			}
			else
				foreach (var f in Fields(type))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.GetValue(obj), f.FieldType);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object value, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", value is Object o && o != null ? o.GetInstanceID() : 0);
				w.WriteEndObject();
				return;
			}
			if (type == typeof(string))
			{
				w.WriteStringValue((string)value ?? "");
				return;
			}
			if (type == typeof(bool))
			{
				w.WriteBooleanValue((bool)value);
				return;
			}
			if (type.IsEnum)
			{
				w.WriteNumberValue(Convert.ToInt64(value));
				return;
			}
			if (type == typeof(char))
			{
				w.WriteNumberValue((char)value);
				return;
			}
			if (type == typeof(float) || type == typeof(double))
			{
				double d = Convert.ToDouble(value);
				if (double.IsNaN(d) || double.IsInfinity(d))
					w.WriteStringValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity");
				else if (type == typeof(float))
					w.WriteNumberValue((float)value);
				else
					w.WriteNumberValue(d);
				return;
			}
			if (type == typeof(ulong))
			{
				w.WriteNumberValue((ulong)value);
				return;
			}
			if (type.IsPrimitive)
			{
				w.WriteNumberValue(Convert.ToInt64(value));
				return;
			}
			var element = ElementType(type);
			if (element != null)
			{
				w.WriteStartArray();
				if (value is IEnumerable items)
					foreach (var item in items)
						WriteValue(w, item, element);
				w.WriteEndArray();
				return;
			}
			WriteObject(w, value ?? Create(type), type);
		}

		static object ReadObject(JsonElement e, object target, Type type)
		{
			if (e.ValueKind != JsonValueKind.Object)
				return target;
			if (type == typeof(Rect))
				return new Rect(Num(e, "x"), Num(e, "y"), Num(e, "width"), Num(e, "height"));
			if (type == typeof(Bounds))
			{
				var b = new Bounds();
				if (e.TryGetProperty("m_Center", out var c))
					b.center = (Vector3)ReadValue(c, typeof(Vector3), b.center);
				if (e.TryGetProperty("m_Extent", out var x))
					b.extents = (Vector3)ReadValue(x, typeof(Vector3), b.extents);
				return b;
			}
			foreach (var f in Fields(type))
				if (e.TryGetProperty(f.Name, out var v))
					f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
			return target;
		}

		static float Num(JsonElement e, string name) => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : 0f;

		static object ReadValue(JsonElement e, Type type, object current)
		{
			if (typeof(Object).IsAssignableFrom(type))
				return null;
			if (type == typeof(string))
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? "" : e.GetRawText();
			if (type == typeof(bool))
				return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, e.GetInt64()) : e.ValueKind == JsonValueKind.String && Enum.TryParse(type, e.GetString(), out var parsed) ? parsed : current;
			if (type.IsPrimitive)
			{
				double d;
				if (e.ValueKind == JsonValueKind.Number)
					d = e.GetDouble();
				else if (e.ValueKind == JsonValueKind.String)
				{
					var s = e.GetString();
					d = s == "NaN" ? double.NaN : s == "Infinity" ? double.PositiveInfinity : s == "-Infinity" ? double.NegativeInfinity : double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var p) ? p : 0;
				}
				else
					return current;
				if (type == typeof(float))
					return (float)d;
				if (type == typeof(double))
					return d;
				if (type == typeof(char))
					return (char)(long)d;
				if (type == typeof(long) && e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l))
					return l;
				if (type == typeof(ulong) && e.ValueKind == JsonValueKind.Number && e.TryGetUInt64(out ulong ul))
					return ul;
				return Convert.ChangeType(Math.Round(d), type);
			}
			var element = ElementType(type);
			if (element != null)
			{
				var list = new List<object>();
				if (e.ValueKind == JsonValueKind.Array)
					foreach (var item in e.EnumerateArray())
						list.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : element == typeof(string) ? "" : typeof(Object).IsAssignableFrom(element) ? null : Create(element)));
				if (type.IsArray)
				{
					var array = Array.CreateInstance(element, list.Count);
					for (int i = 0; i < list.Count; i++)
						array.SetValue(list[i], i);
					return array;
				}
				var result = (IList)Activator.CreateInstance(type);
				foreach (var item in list)
					result.Add(item);
				return result;
			}
			if (e.ValueKind != JsonValueKind.Object)
				return current;
			return ReadObject(e, current ?? Create(type), type);
		}
	}
}
