// Stand-in for Zenject's InjectContext, TypeValuePair and ZenjectException, written from the project's calls.
using System;

namespace Zenject
{
	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}

		public ZenjectException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	// An extra argument (from a factory's Create or WithArguments) with the type it was passed as.
	public class TypeValuePair
	{
		public readonly Type Type;
		public readonly object Value;

		public TypeValuePair(Type type, object value)
		{
			Type = type;
			Value = value;
		}
	}

	// What is being injected, into what: handed to FromMethod callbacks.
	public class InjectContext
	{
		public DiContainer Container { get; set; }
		public Type MemberType { get; set; }
		public object Identifier { get; set; }
		public bool Optional { get; set; }
		public InjectSources SourceType { get; set; }
		public Type ObjectType { get; set; }
		public object ObjectInstance { get; set; }
		public string MemberName { get; set; }

		public InjectContext()
		{
		}

		public InjectContext(DiContainer container, Type memberType)
			: this(container, memberType, null)
		{
		}

		public InjectContext(DiContainer container, Type memberType, object identifier)
		{
			Container = container;
			MemberType = memberType;
			Identifier = identifier;
		}

		internal InjectContext With(DiContainer container, Type memberType)
		{
			return new InjectContext
			{
				Container = container,
				MemberType = memberType,
				Identifier = Identifier,
				Optional = Optional,
				SourceType = SourceType,
				ObjectType = ObjectType,
				ObjectInstance = ObjectInstance,
				MemberName = MemberName,
			};
		}

		internal string Describe()
		{
			string text = TypeNames.Pretty(MemberType);
			if (Identifier != null)
				text += " (Id " + Identifier + ")";
			if (ObjectType != null)
				text += " for " + TypeNames.Pretty(ObjectType) + (MemberName != null ? "." + MemberName : "");
			return text;
		}
	}

	internal static class TypeNames
	{
		public static string Pretty(Type type)
		{
			if (type == null)
				return "null";
			if (!type.IsGenericType)
				return type.Name;
			string name = type.Name;
			int tick = name.IndexOf('`');
			if (tick >= 0)
				name = name.Substring(0, tick);
			Type[] args = type.GetGenericArguments();
			string[] names = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				names[i] = Pretty(args[i]);
			return name + "<" + string.Join(", ", names) + ">";
		}
	}
}
