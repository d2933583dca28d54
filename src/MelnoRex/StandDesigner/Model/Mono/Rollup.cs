/*
 * A booth item that, during Awake and after the base setup, takes the first Colorable and
 * Textureable found on itself or its children, and logs the object's name for each one that is
 * missing.
 */
using Model;
using Model.Behaviour.Colorables;
using UnityEngine;

namespace MelnoRex.StandDesigner.Model.Mono
{
    public class Rollup : BoothItem
    {
        public Colorable Colorable;
        public Textureable Textureable;

        protected override void Awake()
        {
            base.Awake();
            Colorable = GetComponentInChildren<Colorable>();
            Textureable = GetComponentInChildren<Textureable>();
            if (Colorable == null) Debug.Log("Colorable was null on item: " + transform.name);
            if (Textureable == null) Debug.Log("Textureable was null on item: " + transform.name);
        }
    }
}
