// Stand-in for the namespace Zenject.San, which two project files import but take nothing from.
// A namespace only exists in a referenced assembly through a type in it, hence the one empty type.
namespace Zenject.San
{
	internal static class NamespaceAnchor
	{
	}
}
