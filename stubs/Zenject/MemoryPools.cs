// Stand-in for Zenject's MemoryPool and MonoMemoryPool, written from the project's calls.
// BindMemoryPool hands each pool the way to make its items; Spawn reuses a despawned item or makes one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	public interface IMemoryPool
	{
		int NumTotal { get; }
		int NumActive { get; }
		int NumInactive { get; }
		Type ItemType { get; }
		void Resize(int desiredPoolSize);
		void Clear();
		void ExpandBy(int numToAdd);
		void ShrinkBy(int numToRemove);
		void Despawn(object item);
	}

	public interface IDespawnableMemoryPool<TValue> : IMemoryPool
	{
		void Despawn(TValue item);
	}

	public interface IMemoryPool<TValue> : IDespawnableMemoryPool<TValue>
	{
		TValue Spawn();
	}

	internal interface IMemoryPoolInternal
	{
		void Setup(ProductMaker maker);
	}

	public class MemoryPool<TValue> : IMemoryPool<TValue>, IMemoryPoolInternal, IDisposable
	{
		readonly Stack<TValue> inactive = new Stack<TValue>();
		readonly HashSet<TValue> inactiveSet = new HashSet<TValue>();
		ProductMaker maker;
		int activeCount;

		void IMemoryPoolInternal.Setup(ProductMaker value)
		{
			maker = value;
		}

		public int NumTotal => NumInactive + NumActive;
		public int NumActive => activeCount;
		public int NumInactive => inactive.Count;
		public Type ItemType => typeof(TValue);

		public TValue Spawn()
		{
			TValue item = GetInternal();
			Reinitialize(item);
			return item;
		}

		protected TValue GetInternal()
		{
			if (inactive.Count == 0)
				ExpandBy(1);
			TValue item = inactive.Pop();
			inactiveSet.Remove(item);
			activeCount++;
			OnSpawned(item);
			return item;
		}

		public void Despawn(TValue item)
		{
			if (inactiveSet.Contains(item))
				throw new ZenjectException("Despawned an item of " + TypeNames.Pretty(GetType()) + " that was already in the pool");
			activeCount--;
			inactive.Push(item);
			inactiveSet.Add(item);
			OnDespawned(item);
		}

		void IMemoryPool.Despawn(object item)
		{
			Despawn((TValue)item);
		}

		public void Resize(int desiredPoolSize)
		{
			while (inactive.Count > desiredPoolSize)
				DestroyOne();
			while (inactive.Count < desiredPoolSize)
				AddNew();
		}

		public void ExpandBy(int numToAdd)
		{
			for (int i = 0; i < numToAdd; i++)
				AddNew();
		}

		public void ShrinkBy(int numToRemove)
		{
			for (int i = 0; i < numToRemove && inactive.Count > 0; i++)
				DestroyOne();
		}

		public void Clear()
		{
			Resize(0);
		}

		public void Dispose()
		{
			Clear();
		}

		void AddNew()
		{
			if (maker == null)
				throw new ZenjectException(TypeNames.Pretty(GetType()) + " was not made by a container binding (use Container.BindMemoryPool)");
			var item = (TValue)maker.Make(new List<TypeValuePair>());
			OnCreated(item);
			inactive.Push(item);
			inactiveSet.Add(item);
		}

		void DestroyOne()
		{
			TValue item = inactive.Pop();
			inactiveSet.Remove(item);
			OnDestroyed(item);
		}

		protected virtual void OnCreated(TValue item)
		{
		}

		protected virtual void OnDestroyed(TValue item)
		{
		}

		protected virtual void OnSpawned(TValue item)
		{
		}

		protected virtual void OnDespawned(TValue item)
		{
		}

		protected virtual void Reinitialize(TValue item)
		{
		}
	}

	// A pool of components: items are inactive while in the pool and active while spawned, and go back under
	// the parent they were made under when despawned.
	public class MonoMemoryPool<TValue> : MemoryPool<TValue> where TValue : Component
	{
		readonly Dictionary<TValue, Transform> originalParents = new Dictionary<TValue, Transform>();

		protected override void OnCreated(TValue item)
		{
			item.gameObject.SetActive(false);
			originalParents[item] = item.transform.parent;
		}

		protected override void OnDestroyed(TValue item)
		{
			originalParents.Remove(item);
			UnityEngine.Object.Destroy(item.gameObject);
		}

		protected override void OnSpawned(TValue item)
		{
			item.gameObject.SetActive(true);
		}

		protected override void OnDespawned(TValue item)
		{
			item.gameObject.SetActive(false);
			if (originalParents.TryGetValue(item, out Transform parent) && item.transform.parent != parent)
				item.transform.SetParent(parent, false);
		}
	}
}
