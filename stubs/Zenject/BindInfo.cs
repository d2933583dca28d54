// Stand-in for Zenject's binding description (what a Bind...() chain records), written from the project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	internal enum BindingKind
	{
		Normal,
		Factory,
		MemoryPool,
	}

	internal enum FromKind
	{
		New,
		Instance,
		Method,
		Resolve,
		ResolveGetter,
		Factory,
		ComponentInHierarchy,
		NewComponentOnNewGameObject,
		ComponentInNewPrefab,
		NewComponentOnNewPrefab,
		ComponentOn,
	}

	internal enum ScopeKind
	{
		Unset,
		Transient,
		Cached,
		Single,
	}

	internal sealed class BindInfo
	{
		public BindingKind Kind;
		public List<Type> Contracts = new List<Type>();
		public Type ConcreteType; // what is made; for factories and pools the product
		public Type FactoryType; // the PlaceholderFactory or MemoryPool class bound as contract
		public object Id;

		public FromKind From = FromKind.New;
		public object Instance;
		public Func<InjectContext, object> Method;
		public Type ResolveType;
		public object ResolveId;
		public InjectSources ResolveSource = InjectSources.Any;
		public Func<object, object> Getter;
		public Type ProducerType; // FromFactory's IFactory class
		public UnityEngine.Object Prefab;
		public GameObject TargetGameObject;
		public bool IncludeInactive = true;
		public string GameObjectName;
		public string GroupName;
		public Transform Parent;
		public List<object> Arguments;

		public ScopeKind Scope;
		public bool NonLazy;
		public bool CopyIntoSubContainers;

		public BindInfo Clone()
		{
			var copy = (BindInfo)MemberwiseClone();
			copy.Contracts = new List<Type>(Contracts);
			if (Arguments != null)
				copy.Arguments = new List<object>(Arguments);
			return copy;
		}

		public string Describe()
		{
			var names = new List<string>();
			foreach (Type t in Contracts)
				names.Add(TypeNames.Pretty(t));
			return string.Join(", ", names) + (Id != null ? " (Id " + Id + ")" : "");
		}
	}
}
