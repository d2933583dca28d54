using UnityEngine;

namespace Behaviour
{
    // The camera of the detail view's small 3D preview: it looks at Target and renders once per Shoot; its clipping
    // planes reach from FarIn to FarOut and are widened to hold a model of the given extent around the target.
    [RequireComponent(typeof(Camera))]
    public class PreviewCamera : MonoBehaviour
    {
        public Transform Target { get; set; }
        public Transform FarIn { get; set; }
        public Transform FarOut { get; set; }

        public Camera Camera => GetComponent<Camera>();

        public void ApplyBounds(float extent)
        {
            var distance = Vector3.Distance(transform.position, Target.position);
            var near = FarIn != null ? Vector3.Distance(transform.position, FarIn.position) : Camera.nearClipPlane;
            var far = FarOut != null ? Vector3.Distance(transform.position, FarOut.position) : Camera.farClipPlane;
            Camera.nearClipPlane = Mathf.Max(0.01f, Mathf.Min(near, distance - extent));
            Camera.farClipPlane = Mathf.Max(far, distance + extent);
        }

        public void Shoot()
        {
            transform.LookAt(Target);
            Camera.Render();
        }
    }
}
