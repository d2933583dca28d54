// Stand-in for the Post Processing package's PostProcessLayer (UnityEngine.Rendering.PostProcessing): a component
// that keeps its settings and processes nothing.
namespace UnityEngine.Rendering.PostProcessing
{
	public sealed class PostProcessLayer : MonoBehaviour
	{
	}
}
