// Scene wiring of the engine stand-in (not a Unity type): the scenes and assets are not written, so an empty
// serialized field gets a blank placeholder named after the field, as missing art would be. A scene component's
// fields get scene objects under it; an asset's (an installer's) get blank prefabs under the inactive "Assets" root.
using System;
using System.Reflection;

namespace UnityEngine
{
	public static class Placeholders
	{
		static Transform assets;

		// The inactive root that holds blank prefabs, as the project's assets are not in the scene.
		public static Transform Assets
		{
			get
			{
				if (!assets)
				{
					var root = new GameObject("Assets");
					root.SetActive(false);
					assets = root.transform;
				}
				return assets;
			}
		}

		// Whether the object is a blank prefab under the assets root (not a scene object).
		internal static bool IsAsset(GameObject go) => assets != null && go.transform.root == assets;

		// Fills the empty serialized fields of every component of a scene object, depth levels deep through the placeholders.
		public static void Fill(GameObject go, int depth = 2)
		{
			foreach (var c in go.GetComponents<Component>())
				if (!(c is Transform))
					Fill(c, c.transform, depth);
		}

		public static void Fill(Component component, int depth) => Fill(component, component.transform, depth);

		// Fills the empty serialized fields of an asset (a ScriptableObject or an installer) with blank prefabs.
		public static void FillAsset(object asset, int depth = 2) => Fill(asset, Assets, depth);

		static void Fill(object owner, Transform parent, int depth)
		{
			for (var type = owner.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
						continue;
					var value = f.GetValue(owner);
					if (typeof(Object).IsAssignableFrom(f.FieldType))
					{
						// a prefab's own part (its Camera, its RectTransform) is what its field points at, else a blank
						// (a Transform field is another object; one hidden in the inspector stays empty unless it is an own part)
						if (!(value as Object) && ((f.FieldType == typeof(Transform) ? null : (owner as Component)?.GetComponent(f.FieldType))
							?? (f.GetCustomAttribute<HideInInspector>() != null ? null : Blank(f.FieldType, f.Name, parent, depth))) is Object blank)
							f.SetValue(owner, blank);
					}
					else if (f.FieldType.IsArray && value == null) // Unity deserializes an unset array as an empty one
						f.SetValue(owner, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (depth > 0 && f.FieldType.IsSerializable && f.FieldType.Assembly == owner.GetType().Assembly && !f.FieldType.IsEnum)
					{
						value = value ?? (f.FieldType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(f.FieldType) : null);
						if (value == null)
							continue;
						Fill(value, parent, depth - 1);
						f.SetValue(owner, value);
					}
				}
		}

		// A prefab asset as Unity deserializes it: its components' unset serialized arrays are empty ones.
		public static void EmptyArrays(GameObject prefab)
		{
			foreach (var c in prefab.GetComponents<Component>())
				for (var type = c.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
					foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.FieldType.IsArray && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetValue(c) == null)
							f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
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
				if (type == typeof(TMPro.TMP_Text)) // a scene's text field holds the UI text
					type = typeof(TMPro.TextMeshProUGUI);
				if (type.IsAbstract || type.ContainsGenericParameters)
					return null;
				var go = new GameObject(name);
				go.SetActive(false);
				go.transform.SetParent(parent, false);
				var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				if (depth > 0)
					Fill(c, c.transform, depth - 1);
				go.SetActive(true);
				return c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (type.IsAbstract)
					return null;
				var so = ScriptableObject.CreateInstance(type);
				so.name = name;
				if (depth > 0)
					FillAsset(so, depth - 1);
				return so;
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}
