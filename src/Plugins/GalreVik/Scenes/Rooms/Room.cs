/*
 * Holds one room's spawn point, centre transform and two sets of lighting data, one for lights on
 * and one for lights off: lightmaps, direction maps, light probe coefficients, reflection textures
 * and skyboxes. The button-attributed methods copy the light probe data currently loaded into the
 * on or off array. On Start it turns on emission for the listed materials, applies the lights-on
 * skybox and records the baked texture of each reflection probe under ReflectionProbesParent.
 */
using System.Collections.Generic;
using GalreVik.Main.Spaghetti.Regioninfo;
using UnityEngine;
using UnityEngine.Rendering;
using RenderSettings = UnityEngine.RenderSettings;

namespace Plugins.GalreVik.Scenes.Rooms {
    /// <summary>
    /// Marked serializable so a texture array can be stored as one element of Unity serialized
    /// data.
    /// </summary>
    [System.Serializable]
    public class LightMaps {
        public Texture2D[] textures;
    }
    public class Room : MonoBehaviour
    {
        
        /// <summary>
        /// Values serialized under the field name "Name" still load into this field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("Name")]
        public string Identifier;
        public RegionInfo RegionInfo;
        [Tooltip("Drag the transform here, where the player will be positioned")]
        public Transform SpawnPointPlayer;
        
        [Header("Fixed lights in the current room")]
        [Tooltip("Drag the parent gameobject that has the fixed room lights on it here.")]
        public GameObject RoomLightParent;
        public Texture2D[] LightsOnLightMaps;
        public Texture2D[] LightsOnLightDirs;
        public Texture2D[] LightsOffLightMaps;
        public Texture2D[] LightsOffLightDirs;
        public Texture2D[] LightsOnWebGLLightmaps;
        public Texture2D[] LightsOffWebGLLightmaps;
        public SphericalHarmonicsL2[] LightsOnLightProbes;
        public SphericalHarmonicsL2[] LightsOffLightProbes;
        /// <summary>
        /// Empty until Start runs, and Start appends without clearing first.
        /// </summary>
        public List<Texture> LightOnReflectionProbeTextures { get; private set; } = new List<Texture>();
        public Transform ReflectionProbesParent;
        public Texture [] LightOffReflectionProbeTextures;
        public Material LightsOnSkybox;
        public Material LightsOffSkybox;
        public Material[] EmissionMaterials;
        /// <summary>
        /// Center of Room of the Scene for LightProbes
        /// </summary>
        public Transform CenterOfRoom;


        [EasyButtons.Button]
        public void UpdateLightProbes()
        {
            // Rebuilds the probe tetrahedra so interpolation uses the current probe positions.
            LightProbes.Tetrahedralize();
        }

        [EasyButtons.Button]
        public void GetLightsOnLightProbes()
        {
            // Captures the coefficients of the currently loaded probes as the lights-on set.
            LightsOnLightProbes = LightmapSettings.lightProbes.bakedProbes;
        }

        [EasyButtons.Button]
        public void GetLightsOffLightProbes()
        {
            LightsOffLightProbes = LightmapSettings.lightProbes.bakedProbes;
        }
        

        public override string ToString() {
            // For example "Hall,HasSpawnPoint:True,HasCenter:False" when no centre transform is
            // assigned.
            return $"{Identifier},HasSpawnPoint:{SpawnPointPlayer != null},HasCenter:{CenterOfRoom != null}";
        }

        void Start()
        {
            // Only the array is null-checked, so a null element would throw.
            if (EmissionMaterials != null)
            {
                foreach (var material in EmissionMaterials)
                {
                    material.EnableKeyword("_EMISSION");
                }
            }
            

            // Unity's bool conversion is false for unassigned or destroyed materials, which leaves
            // the current skybox in place.
            if (LightsOnSkybox)
            {
                RenderSettings.skybox = LightsOnSkybox;
            }
            
            if (ReflectionProbesParent == null)
                return;
            
            // Inactive probes are not returned, so their textures are not recorded.
            var reflectionProbes = ReflectionProbesParent.GetComponentsInChildren<ReflectionProbe>();
            
            foreach (var reflectionProbe in reflectionProbes)
            {
                // The list keeps the hierarchy order returned above.
                LightOnReflectionProbeTextures.Add(reflectionProbe.bakedTexture);
            }
        }
    }
}
