// Stand-in for Zenject's PlaceholderFactory and Factory classes, written from the project's calls.
// BindFactory hands each factory the way to make its product; Create passes its arguments on by type.
using System.Collections.Generic;

namespace Zenject
{
	internal interface IPlaceholderFactoryInternal
	{
		void SetProduct(ProductMaker maker);
	}

	public interface IPlaceholderFactory : IFactory
	{
	}

	public abstract class PlaceholderFactoryBase<TValue> : IPlaceholderFactory, IPlaceholderFactoryInternal
	{
		ProductMaker maker;

		void IPlaceholderFactoryInternal.SetProduct(ProductMaker value)
		{
			maker = value;
		}

		protected TValue CreateInternal(List<TypeValuePair> args)
		{
			if (maker == null)
				throw new ZenjectException(TypeNames.Pretty(GetType()) + " was not made by a container binding (use Container.BindFactory)");
			return (TValue)maker.Make(args);
		}
	}

	public class PlaceholderFactory<TValue> : PlaceholderFactoryBase<TValue>, IFactory<TValue>
	{
		public virtual TValue Create()
		{
			return CreateInternal(new List<TypeValuePair>());
		}
	}

	public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TValue>
	{
		public virtual TValue Create(TParam1 param)
		{
			return CreateInternal(new List<TypeValuePair>
			{
				new TypeValuePair(typeof(TParam1), param),
			});
		}
	}

	public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
	{
		public virtual TValue Create(TParam1 param1, TParam2 param2)
		{
			return CreateInternal(new List<TypeValuePair>
			{
				new TypeValuePair(typeof(TParam1), param1),
				new TypeValuePair(typeof(TParam2), param2),
			});
		}
	}

	public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TValue>
	{
		public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
		{
			return CreateInternal(new List<TypeValuePair>
			{
				new TypeValuePair(typeof(TParam1), param1),
				new TypeValuePair(typeof(TParam2), param2),
				new TypeValuePair(typeof(TParam3), param3),
			});
		}
	}

	public class PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue> : PlaceholderFactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TParam4, TValue>
	{
		public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
		{
			return CreateInternal(new List<TypeValuePair>
			{
				new TypeValuePair(typeof(TParam1), param1),
				new TypeValuePair(typeof(TParam2), param2),
				new TypeValuePair(typeof(TParam3), param3),
				new TypeValuePair(typeof(TParam4), param4),
			});
		}
	}

	// Zenject's older name for PlaceholderFactory, still used by some project factories.
	public class Factory<TValue> : PlaceholderFactory<TValue>
	{
	}

	public class Factory<TParam1, TValue> : PlaceholderFactory<TParam1, TValue>
	{
	}

	public class Factory<TParam1, TParam2, TValue> : PlaceholderFactory<TParam1, TParam2, TValue>
	{
	}

	public class Factory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TValue>
	{
	}

	public class Factory<TParam1, TParam2, TParam3, TParam4, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TParam4, TValue>
	{
	}
}
