// Object.Instantiate of the engine stand-in: clones a GameObject tree with its components, copying the
// serialized fields and pointing references inside the cloned tree at their clones, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<GameObject> place)
		{
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, new Dictionary<Object, Object>());
				copy.name = so.name + "(Clone)";
				ScriptableObject.Live.Add(copy);
				return copy;
			}
			if (original is Material material)
				return new Material(material) { name = material.name + "(Clone)" };
			if (original is Mesh mesh)
				return mesh.Copy();
			if (!(original is GameObject) && !(original is Component))
				return original.ShallowCopy();
			var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var rootClone = CloneTree(sourceRoot, map);
			rootClone.name = sourceRoot.name + "(Clone)";
			var t = rootClone.transform;
			if (parent != null)
			{
				t.SetParentRaw(parent);
				if (worldPositionStays)
				{
					t.position = sourceRoot.transform.position;
					t.rotation = sourceRoot.transform.rotation;
				}
			}
			place?.Invoke(rootClone);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			if (rootClone.activeInHierarchy)
				Awaken(rootClone);
			else
				Register(rootClone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name);
			clone.SetActiveRaw(source.activeSelf);
			clone.layer = source.layer;
			clone.tag = source.tag;
			map[source] = clone;
			var st = source.transform;
			if (st is RectTransform srt)
			{
				var rt = (RectTransform)clone.AddComponent(typeof(RectTransform));
				rt.anchoredPosition = srt.anchoredPosition;
				rt.sizeDelta = srt.sizeDelta;
				rt.anchorMin = srt.anchorMin;
				rt.anchorMax = srt.anchorMax;
				rt.pivot = srt.pivot;
			}
			clone.transform.localPosition = st.localPosition;
			clone.transform.localRotation = st.localRotation;
			clone.transform.localScale = st.localScale;
			map[st] = clone.transform;
			foreach (var c in source.ComponentList)
			{
				if (c is Transform || c.isDestroyed)
					continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				if (c is Behaviour b)
					((Behaviour)copy).SetEnabledRaw(b.enabled);
				map[c] = copy;
			}
			foreach (var child in st.Children)
			{
				var childClone = CloneTree(child.gameObject, map);
				childClone.transform.SetParentRaw(clone.transform);
			}
			return clone;
		}

		static void Awaken(GameObject go)
		{
			foreach (var c in go.ComponentList.ToArray())
				if (c is MonoBehaviour mb)
				{
					MonoBehaviour.Live.Add(mb);
					mb.Activate();
				}
			foreach (var child in go.transform.Children.ToArray())
				if (child.gameObject.activeSelf)
					Awaken(child.gameObject);
				else
					Register(child.gameObject);
		}

		static void Register(GameObject go)
		{
			foreach (var mb in go.ComponentList.OfType<MonoBehaviour>())
				MonoBehaviour.Live.Add(mb);
			foreach (var child in go.transform.Children)
				Register(child.gameObject);
		}

		// The engine's own components keep all their state; the project's keep what Unity serializes.
		static bool Serialized(FieldInfo f, bool engineType) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized &&
			(engineType || (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.GetCustomAttribute<SerializeReference>() != null) && Storable(f.FieldType));

		// What Unity can serialize: primitives, strings, enums, engine objects, [Serializable] types, and arrays and lists of them.
		static bool Storable(Type t)
		{
			if (t.IsArray)
				return Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Storable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable && !t.IsGenericType;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (var type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object) && type != typeof(ScriptableObject); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engineType))
						f.SetValue(target, Remap(f.GetValue(source), map));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o:
					return map.TryGetValue(o, out var clone) ? clone : o;
				case Array array when !array.GetType().GetElementType().IsValueType:
					var copy = (Array)array.Clone();
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Remap(copy.GetValue(i), map), i);
					return copy;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list)
						newList.Add(Remap(item, map));
					return newList;
				default:
					return value;
			}
		}
	}
}
