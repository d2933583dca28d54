/*
 * Adds one BoxCollider sized to everything a GameObject and its children render or collide with,
 * then removes itself. Encapsulate runs from Awake and Reset and measures with
 * GetEncapsulatingBounds. It converts the world-space result into the object's local units, adds
 * the collider and destroys this component. The static helpers also work on their own, and each
 * returns bounds whose center is relative to the object's position.
 */
using System.Linq;
using Infrastructure;
using Infrastructure.Layers;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Plugins.Spaghetti.GalreVik.Util.Physics
{
    
    [ExecuteInEditMode]
    public class EncapsulatingBoxCollider : MonoBehaviour
    {
        // Must be called from Awake, not Start, otherwise sometimes (about 1/10) there is no collider ...
        void Awake()
        {
            Encapsulate();
        }

        void Reset()
        {
            Encapsulate();
        }

        void Encapsulate()
        {
            var bounds = GetEncapsulatingBounds(gameObject);

            // A size near zero on every axis means no renderer or collider widened the point-sized
            // starting bounds. In that case no collider is added and the component stays on the
            // object.
            if (Mathf.Abs(bounds.size.x) < 0.00001f && Mathf.Abs(bounds.size.y) < 0.00001f && Mathf.Abs(bounds.size.z) < 0.00001f )
            {
                Debug.LogError("You have used EncapsulatingBoxCollider on a GameObject without any collider or renderer. Be sure that the gameobject or any children at leasts has either a Renderer or a Collider");
                return;
            }
            
            var boxCollider = gameObject.AddComponent<BoxCollider>();
            var scale = gameObject.transform.localScale;
            var p = gameObject.transform.parent;
            while(p != null)
            {
                var parentScale = p.transform.localScale;
                scale.x *= parentScale.x;
                scale.y *= parentScale.y;
                scale.z *= parentScale.z;
                p = p.transform.parent;
            }

            // Dividing the world-space center and size by lossyScale gives the collider's local
            // units, so a world size of 4 under a scale of 2 becomes 2. A zero scale component
            // gives an infinite or NaN value.
            scale = gameObject.transform.lossyScale;
            boxCollider.center =
                new Vector3(bounds.center.x / scale.x,
                    bounds.center.y / scale.y,
                    bounds.center.z / scale.z);
            boxCollider.size =
                new Vector3(bounds.size.x / scale.x,
                    bounds.size.y / scale.y,
                    bounds.size.z / scale.z);

            DestroyImmediate(this, true);
        }

        public static Bounds GetEncapsulatingBounds(GameObject gameObject, Mask layerMask = null)
        {
            // Starting from a zero-size box at the object's position keeps that position inside
            // the result. For example, a single renderer spanning x 5 to 7, with the object at x
            // 0, gives x 0 to 7.
            var bounds = new Bounds(gameObject.transform.position, Vector3.zero);
            var allRenderes = layerMask != null 
                ? gameObject.GetComponentsInChildren<Renderer>().Where(r => layerMask.Contains(r.gameObject.layer))
                : gameObject.GetComponentsInChildren<Renderer>();
            foreach (var r in allRenderes)
            {
                bounds.Encapsulate(r.bounds);
            }

            var allColliders = layerMask != null 
                ? gameObject.GetComponentsInChildren<Collider>().Where(r => layerMask.Contains(r.gameObject.layer))
                : gameObject.GetComponentsInChildren<Collider>();
            foreach (var r in allColliders)
            {
                bounds.Encapsulate(r.bounds);
            }

            // The center becomes an offset from the object's world position; the size stays in
            // world units.
            var boundsCenter = bounds.center - gameObject.transform.position;
            bounds.center = boundsCenter;

            return bounds;
        }
        
        public static Bounds GetEncapsulatingColliderBounds(GameObject gameObject, Mask layerMask = null)
        {
            var bounds = new Bounds(gameObject.transform.position, Vector3.zero);
            var allColliders = (layerMask == null 
                ? gameObject.GetComponentsInChildren<Collider>()
                : gameObject.GetComponentsInChildren<Collider>().Where(r => layerMask.Contains(r.gameObject.layer))).ToArray();

            // This method and GetEncapsulatingRendererBounds seed from the first item's bounds, so
            // the object's position is included only if some bounds cover it. When nothing is
            // found, the result is a zero-size box centered at zero.
            if(allColliders.Length >= 1)
            {
                bounds = allColliders[0].bounds;
            }
            for (int i = 1; i < allColliders.Length; i++)
            {
                var r = allColliders[i];
                bounds.Encapsulate(r.bounds);
            }

            var boundsCenter = bounds.center - gameObject.transform.position;
            bounds.center = boundsCenter;

            return bounds;
        }
        
        public static Bounds GetEncapsulatingRendererBounds(GameObject gameObject)
        {
            var bounds = new Bounds(gameObject.transform.position, Vector3.zero);
            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            if(renderers.Length >= 1)
            {
                bounds = renderers[0].bounds;
            }
            for (int i = 1; i < renderers.Length; i++)
            {
                var r = renderers[i];
                bounds.Encapsulate(r.bounds);
            }

            var boundsCenter = bounds.center - gameObject.transform.position;
            bounds.center = boundsCenter;

            return bounds;
        }
    }
}
