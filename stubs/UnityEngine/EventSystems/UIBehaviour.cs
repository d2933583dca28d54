// Stand-in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components, with Unity's messages as
// overridable methods (the engine loop finds and calls them like any MonoBehaviour message).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() { }

		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() => isActiveAndEnabled;
		public bool IsDestroyed() => isDestroyed;
	}
}
