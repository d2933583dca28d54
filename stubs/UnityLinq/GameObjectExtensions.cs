// Stand-in for Unity.Linq (LINQ to GameObject): DescendantsAndSelf, the object and every object below it, depth first.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
	public static class GameObjectExtensions
	{
		public static IEnumerable<GameObject> DescendantsAndSelf(this GameObject origin)
		{
			yield return origin;
			foreach (Transform child in origin.transform)
				foreach (var descendant in child.gameObject.DescendantsAndSelf())
					yield return descendant;
		}
	}
}
