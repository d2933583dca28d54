/*
 * Runtime boolean mesh operations on room geometry, built on MeshMakerNamespace.CSG. Both
 * operations copy the brush, give it a mesh taken from its cutDimensions child where needed,
 * detach the target's BoxObject children during the cut, run the CSG, then reparent those children
 * and swap in the result with a new MeshCollider and the target's layer. On success the target is
 * destroyed and callers must use the returned object. If the CSG result is null, the target is
 * returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


namespace Plugins.GalreVik.BoxImporter.CSG
{
    public class CSGIntersect : MonoBehaviour { }
    public class CSGSubtract : MonoBehaviour { }

    public class CSGRuntime
    {
        /// <summary>
        /// With floorCut set, the brush is made five times taller on y and a tighter epsilon is
        /// used, and after the cut the original children and the brush are left at the scene root
        /// instead of under the result. Returns null when either argument is null, or when a brush
        /// with no mesh lacks cutDimensions.
        /// </summary>
        public static GameObject Subtract(GameObject target, GameObject brush, bool floorCut)
        {
            if(target == null || brush == null)
            {
                return null;
            }
            // Detaching the brush before GetChildrenOf keeps it out of the list of children that
            // is moved around the CSG call.
            brush.transform.parent = null;
            GameObject brush2 = UnityEngine.Object.Instantiate(brush);
            

            // A brush with no mesh of its own borrows one: cutDimensions is resized to
            // ScaleCutoutDummy, its MeshFilter and MeshRenderer are copied onto the brush copy,
            // and the copy's scale is set to match.
            if (brush2.GetComponent<MeshFilter>() == null && !floorCut)
            {
                Transform cutoutDimensions = brush2.transform.Find("cutDimensions");
                if (cutoutDimensions == null)
                {
                    return null;
                }
                cutoutDimensions.localScale = brush2.GetComponent<BoxRooms.BoxObject>().ScaleCutoutDummy;
                MeshFilter mF = cutoutDimensions.GetComponent<MeshFilter>();
                MeshRenderer mR = cutoutDimensions.GetComponent<MeshRenderer>();
                // CopyComponent copies public fields only, and a MeshFilter's mesh is a property,
                // so the mesh is assigned explicitly after the copy.
                Mesh mesh = mF.mesh;
                CopyComponent(mF, brush2);
                brush2.GetComponent<MeshFilter>().mesh = mesh;
                CopyComponent(mR, brush2);

                brush2.transform.localScale = cutoutDimensions.localScale;
            }

            if (floorCut)
            {
                // Example: a brush with scale (1, 0.2, 1) becomes (1, 1, 1) before the cut.
                brush2.transform.localScale = new Vector3(brush2.transform.localScale.x, brush2.transform.localScale.y * 5f, brush2.transform.localScale.z);
            }

            //Save children objects
            List<GameObject> children = GetChildrenOf(target);
            foreach (GameObject child in children)
            {
                child.transform.parent = null;
            }

            // EPSILON is static, so the value stays in place for later CSG calls; each method here
            // sets it before use.
            MeshMakerNamespace.CSG.EPSILON = floorCut ?  0.0001f : 0.0002f;
            MeshMakerNamespace.CSG csg = new MeshMakerNamespace.CSG
            {
                Brush = brush2,
                Target = target,
                OperationType = MeshMakerNamespace.CSG.Operation.Subtraction,
                useCustomMaterial = false, // this fix was needed for the brush with materials, took 4 hours 
                keepSubmeshes = true
            };
            // On a null result the children go back onto the target, the brush copy is destroyed
            // and the target is returned.
            GameObject finalObjOrig = csg.PerformCSG();

            if (finalObjOrig == null)
            {
                foreach (GameObject child in children)
                {
                    child.transform.parent = target.transform;
                }
                UnityEngine.Object.Destroy(brush2);
                return target;
            }

            if (!floorCut)
            {
                //Give the original children back to the new csg object
                foreach (GameObject child in children)
                {
                    child.transform.parent = finalObjOrig.transform;
                }
            }

            if (!floorCut)
            {
                brush.transform.parent = finalObjOrig.transform;
            }


            UnityEngine.Object.Destroy(finalObjOrig.GetComponent<Collider>());
            finalObjOrig.AddComponent<MeshCollider>();
            finalObjOrig.layer = target.layer;
            // For example, target "Wall3" and brush "Door" give "Wall3-Door".
            finalObjOrig.transform.name = target.transform.name + "-" + brush.transform.name;

            if(target.GetComponent<Renderer>() != null && finalObjOrig.GetComponent<Renderer>() != null)
            {
                finalObjOrig.GetComponent<Renderer>().shadowCastingMode = target.GetComponent<Renderer>().shadowCastingMode;
            }

            UnityEngine.Object.Destroy(brush2);
            // Destroy is deferred to the end of the frame, so target still works within this call,
            // but callers must switch to the returned object.
            UnityEngine.Object.Destroy(target);
            if (finalObjOrig == null) { Log("boolean final obj orig - it is null"); }
            return finalObjOrig;
        }

        public static GameObject Subtract(GameObject target, GameObject brush)
        {
            return Subtract(target, brush, false);
        }

        private static List<GameObject> GetChildrenOf(GameObject wall)
        {
            // Inactive objects are included, and if the target itself carries a BoxObject, it is
            // in the list too.
            return wall.GetComponentsInChildren<BoxRooms.BoxObject>(true).Select(child => child.gameObject).ToList();
        }

        /// <summary>
        /// Unlike Subtract, this always builds the mesh from cutDimensions and cuts with that child
        /// itself, reads ScaleCutoutDummy from any BoxObject under the copy, and does not
        /// null-check its arguments.
        /// </summary>
        public static GameObject Intersection(GameObject target, GameObject brush)
        {
            brush.transform.parent = null;
            GameObject brush2 = UnityEngine.Object.Instantiate(brush);
            Transform cutoutDimensions = brush2.transform.Find("cutDimensions");


            if (cutoutDimensions == null)
            {
                return null;
            }
            cutoutDimensions.localScale = brush2.GetComponentInChildren<BoxRooms.BoxObject>().ScaleCutoutDummy;
            MeshFilter mF = cutoutDimensions.GetComponentInChildren <MeshFilter>();
            MeshRenderer mR = cutoutDimensions.GetComponentInChildren<MeshRenderer>();
            Mesh mesh = mF.mesh;
            CopyComponent(mF, brush2);
            brush2.GetComponent<MeshFilter>().mesh = mesh;
            CopyComponent(mR, brush2);

            //Get children of floors
            List<GameObject> children = GetChildrenOf(target);
            foreach (GameObject child in children)
            {
                child.transform.parent = null;
            }

            // This tolerance is wider than the 0.0002 or 0.0001 that Subtract uses.
            MeshMakerNamespace.CSG.EPSILON = 0.01f;
            var csg = new MeshMakerNamespace.CSG
            {
                Brush = cutoutDimensions.gameObject,
                Target = target,
                OperationType = MeshMakerNamespace.CSG.Operation.Intersection,
                useCustomMaterial = false, // this fix was needed for the brush with materials, took 4 hours 
                keepSubmeshes = true
            };
            GameObject finalObjOrig = csg.PerformCSG();
            if (finalObjOrig == null)
            {
                foreach (GameObject child in children)
                {
                    child.transform.parent = target.transform;
                }
                return target;
            }
            foreach (GameObject child in children)
            {
                child.transform.parent = finalObjOrig.transform;
            }


            UnityEngine.Object.Destroy(finalObjOrig.GetComponent<Collider>());
            finalObjOrig.AddComponent<MeshCollider>();
            finalObjOrig.layer = target.layer;

            UnityEngine.Object.Destroy(brush2);
            UnityEngine.Object.Destroy(target);
            if (finalObjOrig == null) { Log("boolean final obj orig - it is null"); }
            return finalObjOrig;
        }

        /// <summary>
        /// Adds a component of the same runtime type and copies the public fields across by
        /// reflection. Properties and non-public fields are not copied. Returns null for a null
        /// source.
        /// </summary>
        public static Component CopyComponent(Component original, GameObject destination)
        {
            if (original == null)
            {
                return null;
            }
            
            Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (var field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy;
        }

        [System.Diagnostics.Conditional("DEBUG_CSGRUNTIME")]
        private static void Log(string msg)
        {
        }
    }
}
