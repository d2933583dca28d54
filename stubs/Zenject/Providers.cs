// Stand-in for Zenject's providers: how a binding makes its instance (creators) and how long it keeps it (scope).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
	// Makes one instance. 'finish' (may be null) injects its members and is run after a cached scope has
	// stored the instance, so that field and method injection may be circular, as in Zenject.
	internal abstract class Creator
	{
		public DiContainer Container;
		public BindInfo Info;

		public abstract object Create(InjectContext context, List<TypeValuePair> args, out Action finish);
	}

	internal sealed class Provider
	{
		[ThreadStatic] static int depth;
		[ThreadStatic] static Queue<Action> pending;

		// Member injection waits until the outermost resolve is done, so that a constructor may take an object whose
		// fields or methods need the object being constructed (circular field and method injection, as in Zenject).
		// Prefabs and components are injected at once, before their objects wake, and so are Zenject's own pools and factories.
		static bool OwnType(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
				if (t.Assembly == typeof(Provider).Assembly && t != typeof(object))
					return true;
			return false;
		}

		static void Finish(Action done, object instance)
		{
			if (done == null)
				return;
			if (depth > 1 && instance != null && !OwnType(instance.GetType()) && !(instance is Component component && component.gameObject != null))
			{
				(pending ??= new Queue<Action>()).Enqueue(done);
				return;
			}
			done();
			while (depth == 1 && pending != null && pending.Count > 0)
				pending.Dequeue()();
		}

		readonly Creator creator;
		readonly ScopeKind scope;
		object cached;
		bool hasCached;
		bool creating;

		public Provider(Creator creator, ScopeKind scope)
		{
			this.creator = creator;
			this.scope = scope;
		}

		public BindInfo Info => creator.Info;
		public bool HasInstance => hasCached;

		public object Get(InjectContext context, List<TypeValuePair> args)
		{
			if (scope != ScopeKind.Transient && hasCached)
				return cached;
			if (++depth > 300)
			{
				depth = 0;
				throw new ZenjectException("Circular dependency (or runaway recursion) while resolving " + context.Describe());
			}
			try
			{
				if (scope == ScopeKind.Transient)
				{
					object obj = creator.Create(context, args, out Action finish);
					Finish(finish, obj);
					return obj;
				}
				if (creating)
					throw new ZenjectException("Circular dependency in constructors: " + context.Describe() + " is needed while it is being constructed (bound as " + creator.Info.Describe() + ")");
				creating = true;
				object instance;
				Action done;
				try
				{
					instance = creator.Create(context, args, out done);
				}
				finally
				{
					creating = false;
				}
				if (instance == null)
					return null; // a component not found yet: try again next time
				cached = instance;
				hasCached = true;
				Finish(done, instance);
				return instance;
			}
			finally
			{
				depth--;
			}
		}
	}

	internal sealed class NewCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			return Container.CreateNew(Info.ConcreteType, Container.WithBindArguments(Info, args), context, out finish);
		}
	}

	internal sealed class InstanceCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			object instance = Info.Instance;
			finish = () => Container.InjectIfNeeded(instance);
			return instance;
		}
	}

	internal sealed class MethodCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			finish = null;
			return Info.Method(context.With(Container, context.MemberType));
		}
	}

	internal sealed class ResolveCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			finish = null;
			Type type = Info.From == FromKind.ResolveGetter ? Info.ResolveType : Info.ConcreteType;
			var ctx = new InjectContext(Container, type, Info.ResolveId)
			{
				Optional = context.Optional,
				SourceType = Info.ResolveSource,
				ObjectType = context.ObjectType,
				ObjectInstance = context.ObjectInstance,
				MemberName = context.MemberName,
			};
			if (!Container.TryResolveSingle(ctx, out object resolved))
			{
				if (context.Optional)
					return null;
				throw new ZenjectException("FromResolve of " + Info.Describe() + ": nothing bound for " + ctx.Describe());
			}
			if (Info.From == FromKind.ResolveGetter)
				return resolved == null ? null : Info.Getter(resolved);
			return resolved;
		}
	}

	// FromFactory: an IFactory class made once per binding; its Create receives the factory's arguments in order.
	internal sealed class FactoryCreator : Creator
	{
		object producer;
		MethodInfo create;

		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			finish = null;
			if (producer == null)
			{
				producer = Container.Instantiate(Info.ProducerType);
				int count = args?.Count ?? 0;
				create = Info.ProducerType.GetInterfaces()
					.Where(i => typeof(IFactory).IsAssignableFrom(i) && i.IsGenericType)
					.Select(i => i.GetMethod("Create"))
					.FirstOrDefault(m => m != null && m.GetParameters().Length == count);
				if (create == null)
					throw new ZenjectException(TypeNames.Pretty(Info.ProducerType) + " has no IFactory Create with " + count + " parameters (FromFactory for " + Info.Describe() + ")");
			}
			object[] values = args == null ? new object[0] : args.Select(a => a.Value).ToArray();
			args?.Clear();
			try
			{
				return create.Invoke(producer, values);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}

	internal sealed class ComponentInHierarchyCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			UnityEngine.Object found = UnityEngine.Object.FindObjectsOfType(Info.ConcreteType, Info.IncludeInactive).FirstOrDefault();
			if (found == null)
			{
				finish = null;
				if (context.Optional)
					return null;
				throw new ZenjectException("FromComponentInHierarchy: no " + TypeNames.Pretty(Info.ConcreteType) + " in the scene (binding " + Info.Describe() + ", needed by " + context.Describe() + ")");
			}
			finish = () => Container.InjectIfNeeded(found);
			return found;
		}
	}

	internal sealed class NewComponentOnNewGameObjectCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			var go = new GameObject(Info.GameObjectName ?? Info.ConcreteType.Name);
			// Inactive while the component is added and injected, so that Awake runs after injection.
			go.SetActive(false);
			Transform parent = Container.ParentFor(Info);
			if (parent != null)
				go.transform.SetParent(parent, false);
			Component component = go.AddComponent(Info.ConcreteType);
			List<TypeValuePair> all = Container.WithBindArguments(Info, args);
			Container.MarkInjected(component);
			finish = () =>
			{
				Container.InjectExplicit(component, all);
				go.SetActive(true);
			};
			return component;
		}
	}

	internal sealed class PrefabCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			if (Info.Prefab == null)
				throw new ZenjectException("Binding " + Info.Describe() + ": the prefab is null (needed by " + context.Describe() + ")");
			GameObject clone = Container.InstantiatePrefabInactive(Info.Prefab, Info.GameObjectName, out Transform parent, Info);
			Component target;
			if (Info.From == FromKind.NewComponentOnNewPrefab)
				target = clone.AddComponent(Info.ConcreteType);
			else
			{
				target = clone.GetComponentsInChildren(Info.ConcreteType, true).FirstOrDefault();
				if (target == null)
				{
					UnityEngine.Object.DestroyImmediate(clone);
					throw new ZenjectException("FromComponentInNewPrefab: prefab '" + Info.Prefab.name + "' has no " + TypeNames.Pretty(Info.ConcreteType) + " (binding " + Info.Describe() + ")");
				}
			}
			List<TypeValuePair> all = Container.WithBindArguments(Info, args);
			finish = () => Container.FinishPrefab(clone, parent, target, all);
			return target;
		}
	}

	internal sealed class ComponentOnCreator : Creator
	{
		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			GameObject go = Info.TargetGameObject;
			Component found = go.GetComponent(Info.ConcreteType);
			if (found == null)
				throw new ZenjectException("FromComponentOn: " + go.name + " has no " + TypeNames.Pretty(Info.ConcreteType));
			finish = () => Container.InjectIfNeeded(found);
			return found;
		}
	}

	// BindFactory: makes the PlaceholderFactory subclass and hands it the product's creator.
	internal sealed class PlaceholderFactoryCreator : Creator
	{
		public Creator Product;

		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			object factory = Container.CreateNew(Info.FactoryType, null, context, out finish);
			((IPlaceholderFactoryInternal)factory).SetProduct(new ProductMaker(Container, Product));
			return factory;
		}
	}

	// BindMemoryPool: makes the pool class, hands it the item's creator and fills it to its initial size.
	internal sealed class MemoryPoolCreator : Creator
	{
		public Creator Product;

		public override object Create(InjectContext context, List<TypeValuePair> args, out Action finish)
		{
			object pool = Container.CreateNew(Info.FactoryType, null, context, out Action inject);
			finish = () =>
			{
				inject?.Invoke();
				((IMemoryPoolInternal)pool).Setup(new ProductMaker(Container, Product));
			};
			return pool;
		}
	}

	// Makes one product of a factory or pool from the given arguments.
	internal sealed class ProductMaker
	{
		readonly DiContainer container;
		readonly Creator creator;

		public ProductMaker(DiContainer container, Creator creator)
		{
			this.container = container;
			this.creator = creator;
		}

		public object Make(List<TypeValuePair> args)
		{
			var ctx = new InjectContext(container, creator.Info.ConcreteType) { ObjectType = creator.Info.FactoryType };
			object obj = creator.Create(ctx, args, out Action finish);
			finish?.Invoke();
			if (args != null && args.Count > 0)
				throw new ZenjectException("Arguments not used while making " + TypeNames.Pretty(creator.Info.ConcreteType) + ": "
					+ string.Join(", ", args.Select(a => TypeNames.Pretty(a.Type))));
			return obj;
		}
	}
}
