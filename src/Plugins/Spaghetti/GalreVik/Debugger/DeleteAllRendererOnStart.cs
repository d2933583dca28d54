/*
 * On start, strips every Renderer and MeshFilter from this object and its active children, then
 * removes itself, leaving the objects invisible but in place.
 */
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Debugger
{
    public class DeleteAllRendererOnStart : MonoBehaviour
    {
        public void Start()
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var r in renderers)
            {
                Destroy(r);
            }

            var meshFilters = GetComponentsInChildren<MeshFilter>();
            foreach (var mf in meshFilters)
            {
                Destroy(mf);
            }
            Destroy(this);
        }
    }
}
