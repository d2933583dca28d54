/*
 * Builds LineRenderer objects for Zenject. Each gets its own GameObject, TransformZ alignment, no
 * light or reflection probes and a fixed 0.3 width. All of them share one parent, created on first
 * use and kept across scene loads.
 */
using Zenject;
using UnityEngine;

namespace UI.Visualization.Lines
{
    public class LineRendererFactory : IFactory<LineRenderer>
    {
        Transform parentTransformGroup;

        public LineRenderer Create()
        {
            var newObject = new GameObject($"LineRenderer");
            var lineRen = newObject.AddComponent<LineRenderer>();
            // LookRotation(down, right) points local Z straight down, so with TransformZ alignment
            // the line lies flat in the horizontal plane.
            newObject.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.right);
            newObject.transform.parent = GetParentTransform();
            
            lineRen.alignment = LineAlignment.TransformZ;
            lineRen.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            lineRen.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            lineRen.startWidth = 0.3f;
            lineRen.endWidth = 0.3f;

            return lineRen;
        }

        Transform GetParentTransform()
        {
            if (parentTransformGroup != null)
                return parentTransformGroup;

            var parentObject = new GameObject($"LineRenderer");
            Object.DontDestroyOnLoad(parentObject);
            parentTransformGroup = parentObject.transform;
            return parentTransformGroup;
        }
    }
}
