// Stand-in for Zenject's reflection of injectable members ([Inject] constructors, fields, properties, methods).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
	// One dependency: a constructor or method parameter, a field or a property.
	internal sealed class InjectableInfo
	{
		public Type Type;
		public object Id;
		public bool Optional;
		public InjectSources Source;
		public bool HasDefault;
		public object DefaultValue;
		public string Name;
		public Action<object, object> Setter; // fields and properties only

		public static InjectableInfo FromParameter(ParameterInfo parameter)
		{
			var attr = parameter.GetCustomAttribute<InjectAttributeBase>();
			var info = new InjectableInfo
			{
				Type = parameter.ParameterType,
				Name = parameter.Name,
				Id = attr?.Id,
				Optional = attr != null && attr.Optional,
				Source = attr?.Source ?? InjectSources.Any,
			};
			if (parameter.HasDefaultValue)
			{
				info.Optional = true;
				info.HasDefault = true;
				info.DefaultValue = parameter.DefaultValue;
				if (info.DefaultValue == null && info.Type.IsValueType)
					info.DefaultValue = Activator.CreateInstance(info.Type);
			}
			return info;
		}

		public static InjectableInfo FromMember(MemberInfo member, Type type, InjectAttributeBase attr, Action<object, object> setter)
		{
			return new InjectableInfo
			{
				Type = type,
				Name = member.Name,
				Id = attr.Id,
				Optional = attr.Optional,
				Source = attr.Source,
				Setter = setter,
			};
		}
	}

	internal sealed class InjectMethodInfo
	{
		public MethodInfo Method;
		public InjectableInfo[] Parameters;
	}

	internal sealed class InjectTypeInfo
	{
		public Type Type;
		public ConstructorInfo Constructor;
		public InjectableInfo[] ConstructorParameters = new InjectableInfo[0];
		public readonly List<InjectableInfo> Members = new List<InjectableInfo>(); // fields and properties, base class first
		public readonly List<InjectMethodInfo> Methods = new List<InjectMethodInfo>(); // base class first
	}

	internal static class TypeAnalyzer
	{
		const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly Dictionary<Type, InjectTypeInfo> cache = new Dictionary<Type, InjectTypeInfo>();
		static readonly object sync = new object();

		public static InjectTypeInfo Get(Type type)
		{
			lock (sync)
			{
				if (!cache.TryGetValue(type, out var info))
				{
					info = Analyze(type);
					cache[type] = info;
				}
				return info;
			}
		}

		static InjectTypeInfo Analyze(Type type)
		{
			var info = new InjectTypeInfo { Type = type };
			if (!type.IsAbstract && !type.IsInterface)
			{
				info.Constructor = ChooseConstructor(type);
				if (info.Constructor != null)
					info.ConstructorParameters = info.Constructor.GetParameters().Select(InjectableInfo.FromParameter).ToArray();
			}

			// Walk from the root base class down, so base members are injected first.
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				chain.Add(t);
			chain.Reverse();

			var seenMethods = new HashSet<MethodInfo>();
			foreach (Type t in chain)
			{
				if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
					continue;

				foreach (FieldInfo field in t.GetFields(DeclaredInstance))
				{
					var attr = field.GetCustomAttribute<InjectAttributeBase>(false);
					if (attr == null)
						continue;
					FieldInfo f = field;
					info.Members.Add(InjectableInfo.FromMember(field, field.FieldType, attr, (obj, value) => f.SetValue(obj, value)));
				}

				foreach (PropertyInfo property in t.GetProperties(DeclaredInstance))
				{
					var attr = property.GetCustomAttribute<InjectAttributeBase>(false);
					if (attr == null)
						continue;
					info.Members.Add(InjectableInfo.FromMember(property, property.PropertyType, attr, PropertySetter(t, property)));
				}

				foreach (MethodInfo method in t.GetMethods(DeclaredInstance))
				{
					if (method.GetCustomAttribute<InjectAttribute>(false) == null)
						continue;
					// An overridden [Inject] method is called once, through the most derived override.
					MethodInfo root = method.GetBaseDefinition();
					if (!seenMethods.Add(root))
						continue;
					info.Methods.Add(new InjectMethodInfo
					{
						Method = method,
						Parameters = method.GetParameters().Select(InjectableInfo.FromParameter).ToArray(),
					});
				}
			}
			return info;
		}

		static Action<object, object> PropertySetter(Type declaring, PropertyInfo property)
		{
			MethodInfo setter = property.GetSetMethod(true);
			if (setter != null)
				return (obj, value) => setter.Invoke(obj, new[] { value });
			// A get-only auto-property: write its backing field.
			FieldInfo backing = declaring.GetField("<" + property.Name + ">k__BackingField", DeclaredInstance);
			if (backing != null)
				return (obj, value) => backing.SetValue(obj, value);
			throw new ZenjectException("Property " + TypeNames.Pretty(declaring) + "." + property.Name + " is marked [Inject] but cannot be set.");
		}

		static ConstructorInfo ChooseConstructor(Type type)
		{
			ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (all.Length == 0)
				return null;
			ConstructorInfo marked = all.FirstOrDefault(c => c.GetCustomAttribute<InjectAttribute>() != null);
			if (marked != null)
				return marked;
			if (all.Length == 1)
				return all[0];
			ConstructorInfo[] visible = all.Where(c => c.IsPublic).ToArray();
			if (visible.Length == 0)
				visible = all;
			return visible.OrderBy(c => c.GetParameters().Length).First();
		}
	}
}
