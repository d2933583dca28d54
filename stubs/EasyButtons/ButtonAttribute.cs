// Stand-in for the EasyButtons plug-in: the attribute that shows a method as a button in Unity's inspector (no inspector here).
using System;

namespace EasyButtons
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ButtonAttribute : Attribute { }
}
