// Stand-in for the one ModestTree (Zenject's utility library) extension that the project calls: IsEmpty().
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
	public static class LinqExtensions
	{
		public static bool IsEmpty<T>(this IEnumerable<T> source)
		{
			return !source.Any();
		}
	}
}
