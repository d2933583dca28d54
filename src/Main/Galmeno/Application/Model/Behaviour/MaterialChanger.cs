/*
 * Serializable GameObject plus material slot indices; originMaterials stays serialized but is
 * hidden from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Main.Galmeno.Application.Model.Behaviour
{
    [System.Serializable]
    public struct MaterialChanger
    {
        public GameObject GameObject;
        public int[] MaterialSlots;

        [HideInInspector]
        public List<Material> originMaterials;
    }
}
