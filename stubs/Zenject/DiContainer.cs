// Stand-in for Zenject's DiContainer, written from the project's calls: bindings, resolving, injecting,
// instantiating plain classes, components and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
	public class DiContainer
	{
		sealed class ContractBinding
		{
			public Type Contract;
			public object Id;
			public Provider Provider;
		}

		readonly DiContainer parent;
		readonly Dictionary<Type, List<ContractBinding>> bindings = new Dictionary<Type, List<ContractBinding>>();
		readonly List<BindInfo> pending = new List<BindInfo>();
		readonly List<BindInfo> installed = new List<BindInfo>();
		readonly List<(BindInfo info, Provider provider)> providers = new List<(BindInfo, Provider)>();
		readonly Dictionary<Type, Provider> singles = new Dictionary<Type, Provider>();
		readonly HashSet<object> injected; // shared by the whole container tree
		readonly List<object> injectQueue = new List<object>();
		readonly Dictionary<string, Transform> transformGroups = new Dictionary<string, Transform>();
		readonly HashSet<Type> declaredSignals = new HashSet<Type>();
		static GameObject tempParent;

		public DiContainer() : this(null)
		{
		}

		public DiContainer(DiContainer parentContainer)
		{
			parent = parentContainer;
			injected = parent != null ? parent.injected : new HashSet<object>(ReferenceEqualityComparer.Instance);
			Bind<DiContainer>().FromInstance(this);
			MarkInjected(this);
			var ancestors = new List<DiContainer>();
			for (DiContainer c = parent; c != null; c = c.parent)
				ancestors.Insert(0, c);
			foreach (DiContainer ancestor in ancestors)
			{
				ancestor.FlushBindings();
				foreach (BindInfo info in ancestor.installed.Where(i => i.CopyIntoSubContainers).ToList())
					pending.Add(info.Clone());
			}
		}

		// New game objects without a parent of their own go here (the ProjectContext's transform, for the project).
		public Transform DefaultParent { get; set; }

		// UnderTransformGroup(name) makes or finds its group below this transform (the scene root when null).
		public Transform ContextTransform { get; set; }

		// ---------------- binding ----------------

		public ConcreteIdBinder<TContract> Bind<TContract>()
		{
			return StartBinding<TContract>(typeof(TContract));
		}

		public ConcreteIdBinder<object> Bind<TContract1, TContract2>()
		{
			return StartBinding<object>(typeof(TContract1), typeof(TContract2));
		}

		public ConcreteIdBinder<object> Bind<TContract1, TContract2, TContract3>()
		{
			return StartBinding<object>(typeof(TContract1), typeof(TContract2), typeof(TContract3));
		}

		public ConcreteIdBinder<object> Bind(params Type[] contractTypes)
		{
			return StartBinding<object>(contractTypes);
		}

		public ConcreteIdBinder<TContract> Rebind<TContract>()
		{
			Unbind<TContract>();
			return Bind<TContract>();
		}

		public bool Unbind<TContract>()
		{
			FlushBindings();
			return bindings.Remove(typeof(TContract));
		}

		// Binds every interface of TConcrete to one TConcrete.
		public ConcreteIdBinder<TConcrete> BindInterfacesTo<TConcrete>()
		{
			var binder = StartBinding<TConcrete>(typeof(TConcrete).GetInterfaces());
			binder.Info.ConcreteType = typeof(TConcrete);
			return binder;
		}

		public ConcreteIdBinder<object> BindInterfacesTo(Type concreteType)
		{
			var binder = StartBinding<object>(concreteType.GetInterfaces());
			binder.Info.ConcreteType = concreteType;
			return binder;
		}

		// Binds TConcrete and every interface of it to one TConcrete.
		public ConcreteIdBinder<TConcrete> BindInterfacesAndSelfTo<TConcrete>()
		{
			var binder = StartBinding<TConcrete>(new[] { typeof(TConcrete) }.Concat(typeof(TConcrete).GetInterfaces()).ToArray());
			binder.Info.ConcreteType = typeof(TConcrete);
			return binder;
		}

		public ConcreteIdBinder<object> BindInterfacesAndSelfTo(Type concreteType)
		{
			var binder = StartBinding<object>(new[] { concreteType }.Concat(concreteType.GetInterfaces()).ToArray());
			binder.Info.ConcreteType = concreteType;
			return binder;
		}

		ConcreteIdBinder<T> StartBinding<T>(params Type[] contracts)
		{
			FlushBindings();
			var info = new BindInfo();
			info.Contracts.AddRange(contracts);
			pending.Add(info);
			return new ConcreteIdBinder<T>(this, info);
		}

		ConcreteIdBinder<TValue> StartFactoryBinding<TValue>(Type factoryType, BindingKind kind)
		{
			FlushBindings();
			var info = new BindInfo { Kind = kind, FactoryType = factoryType, ConcreteType = typeof(TValue) };
			info.Contracts.Add(factoryType);
			pending.Add(info);
			return new ConcreteIdBinder<TValue>(this, info);
		}

		// BindFactory<params..., TValue, TFactory>: TFactory (a PlaceholderFactory) is bound once per container;
		// its Create makes a TValue the way the returned binder says (FromNew unless told otherwise).
		public ConcreteIdBinder<TValue> BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue>
		{
			return StartFactoryBinding<TValue>(typeof(TFactory), BindingKind.Factory);
		}

		public ConcreteIdBinder<TValue> BindFactory<TParam1, TValue, TFactory>() where TFactory : PlaceholderFactory<TParam1, TValue>
		{
			return StartFactoryBinding<TValue>(typeof(TFactory), BindingKind.Factory);
		}

		public ConcreteIdBinder<TValue> BindFactory<TParam1, TParam2, TValue, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TValue>
		{
			return StartFactoryBinding<TValue>(typeof(TFactory), BindingKind.Factory);
		}

		public ConcreteIdBinder<TValue> BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TValue>
		{
			return StartFactoryBinding<TValue>(typeof(TFactory), BindingKind.Factory);
		}

		public ConcreteIdBinder<TValue> BindFactory<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>() where TFactory : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue>
		{
			return StartFactoryBinding<TValue>(typeof(TFactory), BindingKind.Factory);
		}

		// BindMemoryPool<TItem, TPool>: TPool is bound once per container; its items are made the way the returned
		// binder says (FromNew unless told otherwise). WithId names the pool binding.
		public ConcreteIdBinder<TItemContract> BindMemoryPool<TItemContract, TPoolContract>() where TPoolContract : IMemoryPool
		{
			return StartFactoryBinding<TItemContract>(typeof(TPoolContract), BindingKind.MemoryPool);
		}

		public ConcreteIdBinder<TItemContract> BindMemoryPool<TItemContract>()
		{
			return StartFactoryBinding<TItemContract>(typeof(MemoryPool<TItemContract>), BindingKind.MemoryPool);
		}

		public DeclareSignalBinder DeclareSignal<TSignal>()
		{
			return DeclareSignal(typeof(TSignal));
		}

		public DeclareSignalBinder DeclareSignal(Type signalType)
		{
			declaredSignals.Add(signalType);
			return new DeclareSignalBinder();
		}

		internal bool IsSignalDeclared(Type signalType)
		{
			for (DiContainer c = this; c != null; c = c.parent)
				if (c.declaredSignals.Contains(signalType))
					return true;
			return false;
		}

		// Turns the recorded bindings into providers. Done before anything is resolved, and when the next binding starts.
		public void FlushBindings()
		{
			while (pending.Count > 0)
			{
				BindInfo info = pending[0];
				pending.RemoveAt(0);
				Install(info);
			}
		}

		void Install(BindInfo info)
		{
			Provider provider;
			if (info.Kind == BindingKind.Normal)
			{
				if (info.ConcreteType == null)
				{
					if (info.Contracts.Count != 1 && info.From != FromKind.Method)
						throw new ZenjectException("Binding " + info.Describe() + " needs To<T>() to say what to make");
					info.ConcreteType = info.Contracts[0];
				}
				Check(info);
				Creator creator = MakeCreator(info);
				ScopeKind scope = info.Scope != ScopeKind.Unset ? info.Scope
					: info.From == FromKind.Instance ? ScopeKind.Cached : ScopeKind.Transient;
				if (scope == ScopeKind.Single && info.From == FromKind.New && info.Arguments == null)
				{
					if (!singles.TryGetValue(info.ConcreteType, out provider))
					{
						provider = new Provider(creator, ScopeKind.Single);
						singles[info.ConcreteType] = provider;
					}
				}
				else
					provider = new Provider(creator, scope);
				if (info.From == FromKind.Instance && info.Instance != null)
					injectQueue.Add(info.Instance);
			}
			else
			{
				Creator product = MakeCreator(info);
				Creator maker;
				if (info.Kind == BindingKind.Factory)
					maker = new PlaceholderFactoryCreator { Product = product };
				else
					maker = new MemoryPoolCreator { Product = product };
				maker.Container = this;
				maker.Info = info;
				provider = new Provider(maker, ScopeKind.Cached);
			}

			foreach (Type contract in info.Contracts)
			{
				if (!bindings.TryGetValue(contract, out var list))
					bindings[contract] = list = new List<ContractBinding>();
				list.Add(new ContractBinding { Contract = contract, Id = info.Id, Provider = provider });
			}
			installed.Add(info);
			providers.Add((info, provider));
		}

		static void Check(BindInfo info)
		{
			if (info.From == FromKind.Instance || info.From == FromKind.Method || info.From == FromKind.ResolveGetter)
			{
				if (info.From == FromKind.Instance && info.Instance != null)
					foreach (Type contract in info.Contracts)
						if (!contract.IsInstanceOfType(info.Instance))
							throw new ZenjectException("FromInstance: " + TypeNames.Pretty(info.Instance.GetType()) + " is not a " + TypeNames.Pretty(contract));
				return;
			}
			foreach (Type contract in info.Contracts)
				if (!contract.IsAssignableFrom(info.ConcreteType))
					throw new ZenjectException("Binding " + info.Describe() + ": " + TypeNames.Pretty(info.ConcreteType) + " is not a " + TypeNames.Pretty(contract));
		}

		Creator MakeCreator(BindInfo info)
		{
			Creator creator;
			switch (info.From)
			{
				case FromKind.New:
					creator = new NewCreator();
					break;
				case FromKind.Instance:
					creator = new InstanceCreator();
					break;
				case FromKind.Method:
					creator = new MethodCreator();
					break;
				case FromKind.Resolve:
				case FromKind.ResolveGetter:
					creator = new ResolveCreator();
					break;
				case FromKind.Factory:
					creator = new FactoryCreator();
					break;
				case FromKind.ComponentInHierarchy:
					creator = new ComponentInHierarchyCreator();
					break;
				case FromKind.NewComponentOnNewGameObject:
					creator = new NewComponentOnNewGameObjectCreator();
					break;
				case FromKind.ComponentInNewPrefab:
				case FromKind.NewComponentOnNewPrefab:
					creator = new PrefabCreator();
					break;
				default:
					creator = new ComponentOnCreator();
					break;
			}
			creator.Container = this;
			creator.Info = info;
			return creator;
		}

		// ---------------- resolving ----------------

		public TContract Resolve<TContract>()
		{
			return (TContract)Resolve(typeof(TContract));
		}

		public object Resolve(Type contractType)
		{
			return ResolveId(contractType, null);
		}

		public TContract ResolveId<TContract>(object identifier)
		{
			return (TContract)ResolveId(typeof(TContract), identifier);
		}

		public object ResolveId(Type contractType, object identifier)
		{
			var info = new InjectableInfo { Type = contractType, Id = identifier, Name = null };
			ResolveDependency(info, null, null, null, out object value);
			return value;
		}

		internal bool HasLocalBinding(Type contractType)
		{
			return FindLocal(contractType, null).Count > 0;
		}

		List<ContractBinding> FindLocal(Type contract, object id)
		{
			FlushBindings();
			if (!bindings.TryGetValue(contract, out var list))
				return new List<ContractBinding>();
			return list.Where(b => Equals(b.Id, id)).ToList();
		}

		IEnumerable<DiContainer> SearchOrder(InjectSources source)
		{
			switch (source)
			{
				case InjectSources.Local:
					yield return this;
					break;
				case InjectSources.Parent:
					if (parent != null)
						yield return parent;
					break;
				case InjectSources.AnyParent:
					for (DiContainer c = parent; c != null; c = c.parent)
						yield return c;
					break;
				default:
					for (DiContainer c = this; c != null; c = c.parent)
						yield return c;
					break;
			}
		}

		// The bindings at the nearest level that has any decide; more than one there is an error, as in Zenject.
		internal bool TryResolveSingle(InjectContext ctx, out object result)
		{
			foreach (DiContainer c in SearchOrder(ctx.SourceType))
			{
				List<ContractBinding> matches = c.FindLocal(ctx.MemberType, ctx.Identifier);
				if (matches.Count == 0)
					continue;
				if (matches.Count > 1 && matches.Select(m => m.Provider).Distinct().Count() > 1)
					throw new ZenjectException("Found " + matches.Count + " bindings for " + ctx.Describe() + " where one was expected (inject a List<> to get them all)");
				result = matches[0].Provider.Get(ctx, null);
				return true;
			}
			result = null;
			return false;
		}

		List<object> ResolveAllInternal(Type elementType, object id, InjectSources source, InjectContext ctx)
		{
			var results = new List<object>();
			foreach (DiContainer c in SearchOrder(source))
				foreach (ContractBinding b in c.FindLocal(elementType, id))
				{
					object obj = b.Provider.Get(ctx.With(c, elementType), null);
					if (obj != null)
						results.Add(obj);
				}
			return results;
		}

		// The instances of one contract bound in this container only (what a context ticks, initializes, disposes).
		internal List<T> ResolveAllLocal<T>()
		{
			var ctx = new InjectContext(this, typeof(T)) { SourceType = InjectSources.Local };
			var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
			var list = new List<T>();
			foreach (object o in ResolveAllInternal(typeof(T), null, InjectSources.Local, ctx))
				if (seen.Add(o))
					list.Add((T)o);
			return list;
		}

		static bool TryGetElementType(Type type, out Type element)
		{
			element = null;
			if (type.IsArray && type.GetArrayRank() == 1)
				element = type.GetElementType();
			else if (type.IsGenericType)
			{
				Type def = type.GetGenericTypeDefinition();
				if (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(IEnumerable<>) || def == typeof(ICollection<>)
					|| def == typeof(IReadOnlyList<>) || def == typeof(IReadOnlyCollection<>))
					element = type.GetGenericArguments()[0];
			}
			return element != null;
		}

		static IList BuildCollection(Type collectionType, Type elementType, List<object> items)
		{
			if (collectionType.IsArray)
			{
				Array array = Array.CreateInstance(elementType, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(items[i], i);
				return array;
			}
			var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
			foreach (object item in items)
				list.Add(item);
			return list;
		}

		// Finds the value for one dependency: an extra argument of a matching type first, then the bindings, then,
		// for List<T>/IEnumerable<T>/T[] and the like, every binding of T; optional dependencies may stay unresolved.
		internal bool ResolveDependency(InjectableInfo info, Type objectType, object objectInstance, List<TypeValuePair> args, out object value)
		{
			if (args != null && info.Id == null)
			{
				for (int i = 0; i < args.Count; i++)
				{
					if (info.Type.IsAssignableFrom(args[i].Type))
					{
						value = args[i].Value;
						args.RemoveAt(i);
						return true;
					}
				}
			}

			var ctx = new InjectContext(this, info.Type, info.Id)
			{
				Optional = info.Optional,
				SourceType = info.Source,
				ObjectType = objectType,
				ObjectInstance = objectInstance,
				MemberName = info.Name,
			};
			if (TryResolveSingle(ctx, out value))
				return true;
			if (TryGetElementType(info.Type, out Type element))
			{
				value = BuildCollection(info.Type, element, ResolveAllInternal(element, info.Id, info.Source, ctx));
				return true;
			}

			if (info.Optional)
			{
				value = info.HasDefault ? info.DefaultValue : (info.Type.IsValueType ? Activator.CreateInstance(info.Type) : null);
				return false;
			}
			throw new ZenjectException("Unable to resolve " + ctx.Describe() + ": nothing is bound for it");
		}

		// ---------------- injecting ----------------

		internal void MarkInjected(object obj)
		{
			if (obj != null)
				injected.Add(obj);
		}

		internal bool IsInjected(object obj)
		{
			return obj != null && injected.Contains(obj);
		}

		// Injects an object that was bound or found, unless something has injected it already.
		internal void InjectIfNeeded(object obj)
		{
			if (obj == null || IsInjected(obj))
				return;
			InjectExplicit(obj, null);
		}

		public void Inject(object injectable)
		{
			Inject(injectable, null);
		}

		public void Inject(object injectable, IEnumerable<object> extraArgs)
		{
			List<TypeValuePair> args = ToArgs(extraArgs);
			InjectExplicit(injectable, args);
			if (args != null && args.Count > 0)
				throw new ZenjectException("Arguments not used while injecting " + TypeNames.Pretty(injectable.GetType()));
		}

		internal void InjectExplicit(object obj, List<TypeValuePair> args)
		{
			if (obj == null)
				throw new ZenjectException("Inject was given null");
			FlushBindings();
			MarkInjected(obj);
			Type type = obj.GetType();
			InjectTypeInfo info = TypeAnalyzer.Get(type);
			foreach (InjectableInfo member in info.Members)
			{
				if (ResolveDependency(member, type, obj, args, out object value))
					member.Setter(obj, value);
			}
			foreach (InjectMethodInfo method in info.Methods)
			{
				object[] values = new object[method.Parameters.Length];
				for (int i = 0; i < values.Length; i++)
				{
					ResolveDependency(method.Parameters[i], type, obj, args, out values[i]);
				}
				Invoke(() => method.Method.Invoke(obj, values));
			}
		}

		// Injects every MonoBehaviour on the game object and below it (children first, as Zenject does).
		public void InjectGameObject(GameObject gameObject)
		{
			foreach (MonoBehaviour behaviour in InjectableBehaviours(gameObject))
				InjectExplicit(behaviour, null);
		}

		internal static List<MonoBehaviour> InjectableBehaviours(GameObject gameObject)
		{
			var list = new List<MonoBehaviour>();
			CollectBehaviours(gameObject, list);
			return list;
		}

		static void CollectBehaviours(GameObject gameObject, List<MonoBehaviour> list)
		{
			Transform t = gameObject.transform;
			for (int i = 0; i < t.childCount; i++)
				CollectBehaviours(t.GetChild(i).gameObject, list);
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
				if (!(mb is Context) && !(mb is MonoKernel))
					list.Add(mb);
		}

		void InjectGameObjectWithTarget(GameObject gameObject, Component target, List<TypeValuePair> args)
		{
			bool targetDone = false;
			foreach (MonoBehaviour behaviour in InjectableBehaviours(gameObject))
			{
				bool isTarget = ReferenceEquals(behaviour, target);
				targetDone |= isTarget;
				InjectExplicit(behaviour, isTarget ? args : null);
			}
			if (!targetDone && target != null)
				InjectExplicit(target, args);
		}

		static List<TypeValuePair> ToArgs(IEnumerable<object> extraArgs)
		{
			if (extraArgs == null)
				return null;
			return extraArgs.Where(a => a != null).Select(a => new TypeValuePair(a.GetType(), a)).ToList();
		}

		internal List<TypeValuePair> WithBindArguments(BindInfo info, List<TypeValuePair> args)
		{
			if (info.Arguments == null)
				return args;
			List<TypeValuePair> all = args ?? new List<TypeValuePair>();
			foreach (object a in info.Arguments)
				if (a != null)
					all.Add(new TypeValuePair(a.GetType(), a));
			return all;
		}

		static object Invoke(Func<object> call)
		{
			try
			{
				return call();
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// ---------------- instantiating ----------------

		public T Instantiate<T>()
		{
			return (T)Instantiate(typeof(T), null);
		}

		public T Instantiate<T>(IEnumerable<object> extraArgs)
		{
			return (T)Instantiate(typeof(T), extraArgs);
		}

		public object Instantiate(Type concreteType)
		{
			return Instantiate(concreteType, null);
		}

		public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
		{
			List<TypeValuePair> args = ToArgs(extraArgs);
			object obj = CreateNew(concreteType, args, new InjectContext(this, concreteType), out Action finish);
			finish?.Invoke();
			if (args != null && args.Count > 0)
				throw new ZenjectException("Arguments not used while instantiating " + TypeNames.Pretty(concreteType));
			return obj;
		}

		// Constructs a plain class with constructor injection; 'finish' injects its fields, properties and methods.
		internal object CreateNew(Type concreteType, List<TypeValuePair> args, InjectContext context, out Action finish)
		{
			FlushBindings();
			if (concreteType.IsAbstract || concreteType.IsInterface)
				throw new ZenjectException("Cannot make " + TypeNames.Pretty(concreteType) + ": it is abstract (" + context.Describe() + ")");
			if (typeof(Component).IsAssignableFrom(concreteType))
				throw new ZenjectException("Cannot 'new' the component " + TypeNames.Pretty(concreteType) + ": bind it FromNewComponentOnNewGameObject, FromComponentInNewPrefab or FromComponentInHierarchy (" + context.Describe() + ")");
			object obj;
			if (typeof(ScriptableObject).IsAssignableFrom(concreteType))
				obj = ScriptableObject.CreateInstance(concreteType);
			else
			{
				InjectTypeInfo info = TypeAnalyzer.Get(concreteType);
				if (info.Constructor == null)
					obj = Activator.CreateInstance(concreteType);
				else
				{
					object[] values = new object[info.ConstructorParameters.Length];
					for (int i = 0; i < values.Length; i++)
						ResolveDependency(info.ConstructorParameters[i], concreteType, null, args, out values[i]);
					obj = Invoke(() => info.Constructor.Invoke(values));
				}
			}
			MarkInjected(obj);
			object made = obj;
			finish = () => InjectExplicit(made, args);
			return obj;
		}

		public T InstantiateComponent<T>(GameObject gameObject) where T : Component
		{
			return (T)InstantiateComponent(typeof(T), gameObject, null);
		}

		public T InstantiateComponent<T>(GameObject gameObject, IEnumerable<object> extraArgs) where T : Component
		{
			return (T)InstantiateComponent(typeof(T), gameObject, extraArgs);
		}

		public Component InstantiateComponent(Type componentType, GameObject gameObject)
		{
			return InstantiateComponent(componentType, gameObject, null);
		}

		public Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs)
		{
			Component component = gameObject.AddComponent(componentType);
			Inject(component, extraArgs);
			return component;
		}

		public GameObject InstantiatePrefab(UnityEngine.Object prefab)
		{
			return InstantiatePrefab(prefab, (Transform)null);
		}

		public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
		{
			var info = new BindInfo { Parent = parentTransform };
			GameObject clone = InstantiatePrefabInactive(prefab, null, out Transform parentFor, info);
			FinishPrefab(clone, parentFor, null, null);
			return clone;
		}

		public GameObject InstantiatePrefab(UnityEngine.Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
		{
			GameObject clone = InstantiatePrefab(prefab, parentTransform);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab)
		{
			return InstantiatePrefabForComponent<T>(prefab, null, null);
		}

		public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parentTransform)
		{
			return InstantiatePrefabForComponent<T>(prefab, parentTransform, null);
		}

		public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, IEnumerable<object> extraArgs)
		{
			return InstantiatePrefabForComponent<T>(prefab, null, extraArgs);
		}

		public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
		{
			var info = new BindInfo { Parent = parentTransform };
			GameObject clone = InstantiatePrefabInactive(prefab, null, out Transform parentFor, info);
			Component target = clone.GetComponentsInChildren(typeof(T), true).FirstOrDefault();
			if (target == null)
			{
				UnityEngine.Object.DestroyImmediate(clone);
				throw new ZenjectException("InstantiatePrefabForComponent: prefab '" + prefab.name + "' has no " + TypeNames.Pretty(typeof(T)));
			}
			List<TypeValuePair> args = ToArgs(extraArgs);
			FinishPrefab(clone, parentFor, target, args);
			if (args != null && args.Count > 0)
				throw new ZenjectException("Arguments not used while instantiating prefab for " + TypeNames.Pretty(typeof(T)));
			return (T)(object)target;
		}

		internal Transform ParentFor(BindInfo info)
		{
			if (info.Parent != null)
				return info.Parent;
			if (info.GroupName != null)
				return GetTransformGroup(info.GroupName);
			return DefaultParent;
		}

		Transform GetTransformGroup(string groupName)
		{
			if (transformGroups.TryGetValue(groupName, out Transform group) && group != null)
				return group;
			group = ContextTransform != null ? ContextTransform.Find(groupName) : null;
			if (group == null)
			{
				var go = new GameObject(groupName);
				if (ContextTransform != null)
					go.transform.SetParent(ContextTransform, false);
				group = go.transform;
			}
			transformGroups[groupName] = group;
			return group;
		}

		// Clones a prefab below an inactive holder, so that no Awake/OnEnable runs before injection (as Zenject does).
		internal GameObject InstantiatePrefabInactive(UnityEngine.Object prefab, string gameObjectName, out Transform parent, BindInfo info)
		{
			GameObject prefabObject = prefab is GameObject g ? g : prefab is Component c ? c.gameObject : null;
			if (prefabObject == null)
				throw new ZenjectException("Cannot instantiate prefab '" + (prefab == null ? "null" : prefab.name) + "': it is not a GameObject or component");
			parent = ParentFor(info);
			if (tempParent == null)
			{
				tempParent = new GameObject("ZenjectTempParent (inactive holder)");
				tempParent.SetActive(false);
				UnityEngine.Object.DontDestroyOnLoad(tempParent);
			}
			var clone = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)prefabObject, tempParent.transform);
			if (gameObjectName != null)
				clone.name = gameObjectName;
			return clone;
		}

		// Injects a cloned prefab, then moves it to its parent, which wakes it (Awake, OnEnable) if it is active.
		internal void FinishPrefab(GameObject clone, Transform parent, Component target, List<TypeValuePair> args)
		{
			InjectGameObjectWithTarget(clone, target, args);
			clone.transform.SetParent(parent, false);
		}

		// ---------------- start of a context ----------------

		// Injects the instances bound with FromInstance and resolves the NonLazy bindings of this container.
		public void ResolveRoots()
		{
			FlushBindings();
			foreach (object obj in injectQueue.ToList())
				InjectIfNeeded(obj);
			injectQueue.Clear();
			foreach (var (info, provider) in providers.ToList())
				if (info.NonLazy)
					provider.Get(new InjectContext(this, info.Contracts.FirstOrDefault()) { Identifier = info.Id }, null);
		}
	}
}
