/*
 * Keeps a copied array of route positions. Callers read it only through a read-only wrapper, so
 * the nodes cannot change after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Systems.ExitPaths.Paths
{
	public struct ImmutablePath
	{
		[NotNull] private readonly Vector3[] positions;

		public ImmutablePath([NotNull] IEnumerable<Vector3> positions)
		{
			this.positions = positions.ToArray();
		}

		public static ImmutablePath Empty => new ImmutablePath(new List<Vector3>());
		public IReadOnlyList<Vector3> Nodes => Array.AsReadOnly(positions);
	}
}
