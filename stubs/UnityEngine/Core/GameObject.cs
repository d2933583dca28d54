// Stand-in for UnityEngine.GameObject: a node of the scene holding its components and a Transform.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> AllObjects = new List<GameObject>();
		internal readonly List<Component> ComponentList = new List<Component>();
		internal bool dontDestroyOnLoad;
		bool selfActive = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			scene = SceneManager.GetActiveScene();
			AllObjects.Add(this);
			var t = components.Any(c => typeof(RectTransform).IsAssignableFrom(c)) ? new RectTransform() : new Transform();
			Attach(t);
			transform = t;
			foreach (var c in components)
				if (!typeof(Transform).IsAssignableFrom(c))
					AddComponent(c);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject => this;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public Scene scene { get; internal set; }

		public bool activeSelf => selfActive;
		public bool activeInHierarchy => !isDestroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			bool before = activeInHierarchy;
			selfActive = value;
			if (before != activeInHierarchy)
				Transform.ActivationChanged(this);
		}

		internal void SetActiveRaw(bool value) => selfActive = value;

		public bool CompareTag(string t) => tag == t;

		internal void Attach(Component c)
		{
			c.gameObject = this;
			c.name = name;
			ComponentList.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type) && transform != null)
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform))
					return SwapToRectTransform();
				return transform;
			}
			// a [DisallowMultipleComponent] type (or one derived from it) is not added twice, as in Unity
			for (var t = type; t != null; t = t.BaseType)
				if (t.IsDefined(typeof(DisallowMultipleComponent), false) && GetComponent(t) is Component held)
				{
					Debug.LogWarning($"Can't add component '{type.Name}' to {name} because " + (held.GetType() == type
						? "such a component is already added to the game object!" : $"it conflicts with the existing '{held.GetType().Name}' derived component!"));
					return null;
				}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null && !needed.IsAbstract)
						AddComponent(needed);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			(c as Behaviour)?.Created();
			return c;
		}

		Component SwapToRectTransform()
		{
			var old = transform;
			var rt = new RectTransform();
			rt.CopyFrom(old);
			ComponentList[ComponentList.IndexOf(old)] = rt;
			rt.gameObject = this;
			transform = rt;
			old.isDestroyed = true;
			return rt;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => ComponentList.FirstOrDefault(c => !c.isDestroyed && type.IsInstanceOfType(c));
		public Component GetComponent(string type) => ComponentList.FirstOrDefault(c => !c.isDestroyed && c.GetType().Name == type);
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() => ComponentList.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) => ComponentList.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy && !ActivePrefab(go))
				return;
			found.AddRange(go.GetComponents(type));
			foreach (var child in go.transform.Children.ToArray())
				Collect(child.gameObject, type, includeInactive, found);
		}

		// a prefab asset (under the inactive assets root) counts as active when it and its parents up to that root are
		static bool ActivePrefab(GameObject go) => go.selfActive && Placeholders.IsAsset(go) && (go.transform.parent == Placeholders.Assets || ActivePrefab(go.transform.parent.gameObject));

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInParent(Type type) => GetComponentsInParent(type, false).FirstOrDefault();
		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy)
					found.AddRange(t.gameObject.GetComponents(type));
			return found.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);

		public void SendMessage(string methodName, object value)
		{
			foreach (var c in ComponentList.OfType<MonoBehaviour>().ToArray())
				c.Message(methodName, value);
		}

		public void BroadcastMessage(string methodName, object value = null)
		{
			foreach (var c in GetComponentsInChildren<MonoBehaviour>())
				c.Message(methodName, value);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var root in AllObjects.Where(o => o.transform.parent == null && o.activeInHierarchy && o.name == parts[0]))
				{
					var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return AllObjects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		internal override void DestroyNow()
		{
			if (isDestroyed)
				return;
			foreach (var child in transform.Children.ToArray())
				child.gameObject.DestroyNow();
			bool wasActive = activeInHierarchy;
			foreach (var c in ComponentList.ToArray())
				if (c is Behaviour b)
					b.Destroying(wasActive);
			foreach (var c in ComponentList)
				c.isDestroyed = true;
			transform.SetParentRaw(null);
			AllObjects.Remove(this);
			base.DestroyNow();
		}
	}
}
