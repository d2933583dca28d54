// Stand-in for Zenject's [Inject] / [InjectOptional] attributes and InjectSources, written from the project's calls.
using System;

namespace Zenject
{
	// Where a dependency is looked up: this container and its parents (Any), only this one (Local),
	// only the direct parent (Parent), or the parent and its ancestors (AnyParent).
	public enum InjectSources
	{
		Any,
		Local,
		Parent,
		AnyParent,
	}

	public abstract class InjectAttributeBase : Attribute
	{
		public object Id { get; set; }
		public bool Optional { get; set; }
		public InjectSources Source { get; set; }
	}

	// Marks a constructor, field, property, method or parameter for injection.
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter
		| AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class InjectAttribute : InjectAttributeBase
	{
	}

	// Like [Inject], but null (or the default value) is injected when nothing is bound.
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class InjectOptionalAttribute : InjectAttributeBase
	{
		public InjectOptionalAttribute()
		{
			Optional = true;
		}
	}
}
