// Scene wiring of the engine stand-in (not a Unity type): the scenes are not written, so a serialized field of a
// scene component that is still empty gets a blank placeholder named after the field, as missing art would be.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Placeholders
	{
		// Fills the empty serialized fields of every component of the object, depth levels deep through the placeholders.
		public static void Fill(GameObject go, int depth = 2)
		{
			foreach (var c in go.GetComponents<Component>())
				if (!(c is Transform))
					Fill(c, depth);
		}

		public static void Fill(Component component, int depth = 2)
		{
			for (var type = component.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
						continue;
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(component) as Object)
						continue;
					var blank = Blank(f.FieldType, f.Name, component.transform, depth);
					if (blank != null)
						f.SetValue(component, blank);
				}
		}

		static Object Blank(Type type, string name, Transform parent, int depth)
		{
			if (type == typeof(GameObject))
			{
				var go = new GameObject(name);
				go.transform.SetParent(parent, false);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.ContainsGenericParameters)
					return null;
				var go = new GameObject(name);
				go.SetActive(false);
				go.transform.SetParent(parent, false);
				var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				if (depth > 0)
					Fill(c, depth - 1);
				go.SetActive(true);
				return c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}
