// Stand-in for UnityEngine.Object: names, identity with Unity's "destroyed equals null", Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public enum FindObjectsSortMode { None, InstanceID }

	public enum FindObjectsInactive { Exclude, Include }

	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string objectName = "";
		internal bool isDestroyed;

		public virtual string name { get => objectName; set => objectName = value ?? ""; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() => instanceId;

		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextId;
			copy.name = name + "(Clone)";
			return copy;
		}

		public override string ToString() => $"{name} ({GetType().FullName})";

		public override bool Equals(object other) => other is Object o ? this == o : other == null && isDestroyed;
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.isDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		// Destroy takes effect at the end of the frame, DestroyImmediate at once, as in Unity.
		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineLoop.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj))
				return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() => isDestroyed = true;

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		public static Object Instantiate(Object original) => Instantiate(original, null, false);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			var clone = Cloner.Clone(original, parent, false, go =>
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			});
			return clone;
		}

		public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
		public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
		public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>(inactive == FindObjectsInactive.Include);
		public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
		public static Object FindObjectOfType(Type type, bool includeInactive) => FindAll(type, includeInactive).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			var found = FindAll(type, includeInactive).ToArray();
			if (!typeof(Object).IsAssignableFrom(type))
				return found;
			var typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}

		static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (var go in GameObject.AllObjects.ToArray())
			{
				if (go.isDestroyed || (!includeInactive && !go.activeInHierarchy) || Placeholders.IsAsset(go)) // prefab assets are not in the scene
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (var c in go.ComponentList.ToArray())
					if (type.IsInstanceOfType(c) && !c.isDestroyed)
						yield return c;
			}
			foreach (var so in ScriptableObject.Live.ToArray())
				if (type.IsInstanceOfType(so) && !so.isDestroyed)
					yield return so;
		}
	}
}
