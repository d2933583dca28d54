/*
 * Debug drawing helpers that spawn semi-transparent primitive copies at given poses and destroy
 * them after a delay, plus a line wrapper over Debug.DrawLine. Most methods carry Conditional
 * attributes, so calls to them are stripped from builds where neither UNITY_EDITOR nor DEBUG is
 * defined.
 */
using System.Diagnostics;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Debugger
{
    public static class Tools
    {
        private static readonly GameObject CubePrefab;
        private static readonly GameObject SpherePrefab;

        static Tools()
        {
        }
        
        /// <summary>
        /// Only in debug build!!
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawCube(Vector3 p, Quaternion r, Vector3 s, Color c, float time)
        {
            // the game object is instantiated, set to position, size and destroyed after time.elapsed
            var cube = Object.Instantiate(CubePrefab);
            // Alpha is forced to 0.5 whatever the caller passes. Reading material gives this copy
            // its own material instance, so the color change affects no other object.
            var color = c;
            color.a = 0.5f;
            cube.GetComponent<Renderer>().material.color = color;
            cube.transform.position = p;
            cube.transform.rotation = r;
            cube.transform.localScale = s;
            
            // The delayed Destroy removes the cube after time seconds; with a time of zero it goes
            // at the end of the frame.
            Object.Destroy(cube, time);
        }

        /// <summary>
        /// Only in debug build!!
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawCube(bool when, Vector3 p, Quaternion r, Vector3 s, Color c, float time)
        {
        }

        /// <summary>
        /// Only in debug build!!
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawSphere(Vector3 p, float r, Color c, float time)
        {
            // same as DrawCube, a sphere gets instanced, scaled and destroyed after time.elapsed
            var sphere = Object.Instantiate(SpherePrefab);
            var color = c;
            color.a = 0.5f;
            sphere.GetComponent<Renderer>().material.color = color;
            sphere.transform.position = p;
            // The radius is doubled into a uniform scale, so r 0.5 gives a scale of 1 on every
            // axis.
            var scale = 2.0f * r; 
            sphere.transform.localScale = new Vector3(scale, scale, scale);
            
            Object.Destroy(sphere, time);
        }

        public static void DrawSphere(bool when, Vector3 p, float r, Color c, float time)
        {
        }

        /// <summary>
        /// Only in debug build!!
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawCapsule(Vector3 c1, Vector3 c2, float r, Color c, float time)
        {
            var dist = Vector3.Distance(c1, c2);
            var direction = Vector3.Normalize(c2 - c1);

            var scale = 2.0f * r;
            var p = scale;
            while (p < dist)
            {
                p += scale;
            }
        }

        /// <summary>
        /// Only in debug build!!
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawCapsule(bool when, Vector3 c1, Vector3 c2, float r, Color c, float time)
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawLine(Vector3 from, Vector3 to, Color c, float time)
        {
            // The final false turns off depth testing, so the line shows through geometry. It
            // appears for time seconds in the Scene view, or in the Game view with Gizmos on.
            UnityEngine.Debug.DrawLine(from, to, c, time, false);
        }
        
        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void DrawLine(bool when, Vector3 from, Vector3 to, Color c, float time)
        {
        }
    }
}
