// Stand-in for UnityEngine.ScriptableObject: a data asset; CreateInstance calls Awake and OnEnable.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> Live = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Live.Add(so);
			foreach (var message in new[] { "Awake", "OnEnable" })
				type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null);
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var t in asm.GetTypes())
					if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t))
						return CreateInstance(t);
			return null;
		}

		public void SetDirty() { }
	}
}
