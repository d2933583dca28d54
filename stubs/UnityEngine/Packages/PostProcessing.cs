// Stand-in for the Post Processing package's PostProcessLayer (UnityEngine.Rendering.PostProcessing): a component
// that keeps its settings and processes nothing.
namespace UnityEngine.Rendering.PostProcessing
{
	public sealed class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing { None = 0, FastApproximateAntialiasing = 1, SubpixelMorphologicalAntialiasing = 2, TemporalAntialiasing = 3 }

		public Transform volumeTrigger;
		public LayerMask volumeLayer;
		public bool stopNaNPropagation = true;
		public bool finalBlitToCameraTarget;
		public Antialiasing antialiasingMode = Antialiasing.None;
	}
}
