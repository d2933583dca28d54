// Stand-in for UniRx's Unit, written from the project's calls (Unit.Default, IObservable<Unit>).
using System;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static Unit Default => default(Unit);

		public bool Equals(Unit other) => true;
		public override bool Equals(object obj) => obj is Unit;
		public override int GetHashCode() => 0;
		public override string ToString() => "()";

		public static bool operator ==(Unit a, Unit b) => true;
		public static bool operator !=(Unit a, Unit b) => false;
	}
}
