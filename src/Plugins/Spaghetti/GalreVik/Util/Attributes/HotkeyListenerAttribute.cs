using System;

namespace Plugins.Spaghetti.GalreVik.Util.Attributes
{
	/// <summary>
	/// This <see cref="Attribute"/> should be applied to a class or method which will execute any Hotkeys when needed
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Method,
		AllowMultiple = false,
		Inherited = false
	)]
	public sealed class HotkeyListenerAttribute : Attribute
	{
	}
}
