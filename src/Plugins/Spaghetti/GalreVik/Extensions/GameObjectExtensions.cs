using System.Collections.Generic;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Returns the topmost ancestor, or go itself when it has no parent. Null in gives null
        /// out.
        /// </summary>
        public static GameObject Root(this GameObject go)
        {
            if(go == null) return null;
            for (Transform parent = go.transform.parent; parent != null; parent = parent.transform.parent)
            {
                go = parent.gameObject;
            }
            return go;
        }

        /// <summary>
        /// First checks if the component T exists on the go
        /// If not checks if the gameobject has a parent and checks upwards
        /// If this also doesn't help it checkes if the component T exists in the children of the go
        /// </summary>
        /// <param name="go"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetComponentInParentHierarchy<T>(this GameObject go)
        {
            var component = go.GetComponent<T>();
            // GetComponentInParent also checks go itself, so it is called only when a parent
            // exists.
            if (component is null && go.transform.parent != null)
            {
                component = go.GetComponentInParent<T>();
            }

            if (component is null)
            {
                // Search order is go, then its ancestors, then its descendants.
                component = go.GetComponentInChildren<T>();
            }

            return component;
        }

        /// <summary>
        /// same as GetComponentsInChildren but starting at the top of the tree-ish (GetComponentInParents)
        /// </summary>
        /// <param name="go">go the target and starting point</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>array of components down the tree</returns>
        public static T[] GetComponentsInTree<T>(this GameObject go)
        {
            // Covers everything under the root, including siblings and their children, not only
            // go's branch.
            return go.Root().GetComponentsInChildren<T>();
        }

        /// <summary>
        /// same as GetComponentInChildren but starting at the top of the tree-ish (GetComponentInParent)
        /// </summary>
        /// <param name="go">go the target and starting point</param>
        /// <typeparam name="T"></typeparam>
        /// <returns>component of gameobject if found (only first child gets returned)</returns>
        public static T GetComponentInTree<T>(this GameObject go)
        {
            return go.Root().GetComponentInChildren<T>();
        }

        /// <summary>
        /// Searches all the parents of a gameobject
        /// </summary>
        /// <param name="go">the start (will be excluded in the search)</param>
        /// <typeparam name="T">the component you are looking for</typeparam>
        /// <returns></returns>
        public static T[] GetComponentInParents<T>(this GameObject go)
        {
            var retVal = new List<T>();
            // go itself is excluded. Results run from the nearest parent upward, with at most one
            // component per parent.
            for (Transform parent = go.transform.parent; parent != null; parent = parent.transform.parent)
            {
                T foundObj = parent.GetComponent<T>();
                if (foundObj != null)
                    retVal.Add(foundObj);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// same as GetRequiredComponentInTree except it gets multiple
        /// </summary>
        public static T[] GetRequiredComponentsInTree<T>(this GameObject go)
        {
            var retVal = go.Root().GetComponentsInChildren<T>();
            if (retVal is null || retVal.Length==0)
            {
                // Only logs. The empty array is still returned, so callers must handle it.
                Debug.LogError($"{go.name} is missing a required component in it's tree {typeof(T).FullName}");
            }

            return retVal;
        }

        /// <summary>
        /// same as GetComponentInTree but with error message if missing component
        /// </summary>
        public static T GetRequiredComponentInTree<T>(this GameObject go)
        {
            var retVal = go.Root().GetComponentInChildren<T>();
            if (retVal is null)
            {
                // Only logs, then returns the missing result to the caller.
                Debug.LogError($"{go.name} is missing a required component in it's tree {typeof(T).FullName}");
            }

            return retVal;
        }
    }
}
