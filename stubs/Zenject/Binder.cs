// Stand-in for Zenject's fluent binders (To, From..., As..., WithId, NonLazy, ...), written from the project's calls.
// One binder class carries every step; each step records into the binding, which the container turns into a
// provider when the next binding starts or something is resolved.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	public class ConcreteIdBinder<TContract>
	{
		internal readonly BindInfo Info;
		internal readonly DiContainer Container;

		internal ConcreteIdBinder(DiContainer container, BindInfo info)
		{
			Container = container;
			Info = info;
		}

		// ---- what is made ----

		public ConcreteIdBinder<TConcrete> To<TConcrete>()
		{
			Info.ConcreteType = typeof(TConcrete);
			return new ConcreteIdBinder<TConcrete>(Container, Info);
		}

		public ConcreteIdBinder<TContract> To(Type concreteType)
		{
			Info.ConcreteType = concreteType;
			return this;
		}

		public ConcreteIdBinder<TContract> WithId(object identifier)
		{
			Info.Id = identifier;
			return this;
		}

		// ---- how it is made ----

		public ConcreteIdBinder<TContract> FromNew()
		{
			Info.From = FromKind.New;
			return this;
		}

		public ConcreteIdBinder<TContract> FromInstance(TContract instance)
		{
			Info.From = FromKind.Instance;
			Info.Instance = instance;
			if (Info.ConcreteType == null && instance != null)
				Info.ConcreteType = instance.GetType();
			return this;
		}

		public ConcreteIdBinder<TContract> FromMethod(Func<InjectContext, TContract> method)
		{
			Info.From = FromKind.Method;
			Info.Method = ctx => method(ctx);
			return this;
		}

		public ConcreteIdBinder<TContract> FromResolve()
		{
			return FromResolve(null);
		}

		public ConcreteIdBinder<TContract> FromResolve(object subIdentifier)
		{
			return FromResolve(subIdentifier, InjectSources.Any);
		}

		public ConcreteIdBinder<TContract> FromResolve(object subIdentifier, InjectSources source)
		{
			Info.From = FromKind.Resolve;
			Info.ResolveId = subIdentifier;
			Info.ResolveSource = source;
			return this;
		}

		public ConcreteIdBinder<TContract> FromResolveGetter<TObj>(Func<TObj, TContract> method)
		{
			return FromResolveGetter(null, method);
		}

		public ConcreteIdBinder<TContract> FromResolveGetter<TObj>(object subIdentifier, Func<TObj, TContract> method)
		{
			Info.From = FromKind.ResolveGetter;
			Info.ResolveType = typeof(TObj);
			Info.ResolveId = subIdentifier;
			Info.Getter = obj => method((TObj)obj);
			return this;
		}

		// TFactory implements IFactory<TContract> (or IFactory<params..., TContract> for BindFactory); it is made
		// by the container once per binding and its Create is called for every instance.
		public ConcreteIdBinder<TContract> FromFactory<TFactory>()
		{
			Info.From = FromKind.Factory;
			Info.ProducerType = typeof(TFactory);
			return this;
		}

		public ConcreteIdBinder<TContract> FromComponentInHierarchy(bool includeInactive = true)
		{
			Info.From = FromKind.ComponentInHierarchy;
			Info.IncludeInactive = includeInactive;
			return this;
		}

		public ConcreteIdBinder<TContract> FromNewComponentOnNewGameObject()
		{
			Info.From = FromKind.NewComponentOnNewGameObject;
			return this;
		}

		public ConcreteIdBinder<TContract> FromComponentInNewPrefab(UnityEngine.Object prefab)
		{
			Info.From = FromKind.ComponentInNewPrefab;
			Info.Prefab = prefab;
			return this;
		}

		public ConcreteIdBinder<TContract> FromNewComponentOnNewPrefab(UnityEngine.Object prefab)
		{
			Info.From = FromKind.NewComponentOnNewPrefab;
			Info.Prefab = prefab;
			return this;
		}

		public ConcreteIdBinder<TContract> FromComponentOn(GameObject gameObject)
		{
			Info.From = FromKind.ComponentOn;
			Info.TargetGameObject = gameObject;
			return this;
		}

		public ConcreteIdBinder<TContract> WithArguments(params object[] arguments)
		{
			Info.Arguments = new List<object>(arguments);
			return this;
		}

		// ---- where new game objects go ----

		public ConcreteIdBinder<TContract> WithGameObjectName(string gameObjectName)
		{
			Info.GameObjectName = gameObjectName;
			return this;
		}

		public ConcreteIdBinder<TContract> UnderTransformGroup(string transformGroupName)
		{
			Info.GroupName = transformGroupName;
			return this;
		}

		public ConcreteIdBinder<TContract> UnderTransform(Transform parent)
		{
			Info.Parent = parent;
			return this;
		}

		// ---- how long it lives ----

		// One instance per container for each concrete type made with FromNew; otherwise one per binding.
		public ConcreteIdBinder<TContract> AsSingle()
		{
			Info.Scope = ScopeKind.Single;
			return this;
		}

		// A new instance every time it is injected.
		public ConcreteIdBinder<TContract> AsTransient()
		{
			Info.Scope = ScopeKind.Transient;
			return this;
		}

		public ConcreteIdBinder<TContract> NonLazy()
		{
			Info.NonLazy = true;
			return this;
		}

		// The binding is installed again (with its own instances) in every container made below this one.
		public ConcreteIdBinder<TContract> CopyIntoAllSubContainers()
		{
			Info.CopyIntoSubContainers = true;
			return this;
		}

		// ---- memory pools ----
	}
}
