/*
 * Drives scene lighting: realtime lights injected under an id and addressed by position, a named
 * ambient-light object, reflection probes, and the current room's baked lights-on or lights-off
 * data. Index 0 of the realtime lights acts as the fill light and index 1 as the key light. When
 * the room changes, those lights are enabled only inside a room with a BoxRoom component.
 * LoadLightSetting applies a saved setting and then publishes it on OnLightSettingsLoaded, and
 * GetCurrentLightSetting reads the values back. Registered colorable and toggleable parts are
 * changed either all together or only where their parent Item is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ReactiveBindings;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Model.Behaviour.Colorables;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Scenes.Rooms;
using Systems;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Manager
{
    public class LightManager : Reactor, IDisposable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        private readonly SelectionManager selectionManager;
        private readonly HashSet<Colorable> colorables = new HashSet<Colorable>();
        private readonly HashSet<ToggleableLight> toggleables = new HashSet<ToggleableLight>();
        private readonly AvatarSystem avatarSystem;
        private readonly RoomSystem roomSystem;
        private float fakeAmbientLightIntensity;
        public Subject<LightSetting> OnLightSettingsLoaded = new Subject<LightSetting>();
        private IEnumerable<Light> realtimeLights;
        /// <summary>
        /// Method injection runs after the constructor. Until it runs, realtimeLights is null, and
        /// the switch methods return early in that case.
        /// </summary>
        [Inject, UsedImplicitly]
        private void Inject([Inject(Id = "RealtimeLights")] IEnumerable<Light> realtimeLights, 
            RoomSystem roomSystem)
        {
            this.realtimeLights = realtimeLights;
            
            Bind(roomSystem.OnRoomChanged()).Call(UpdateRealtimeLights);
        }
        [Inject, UsedImplicitly]
        public LightManager(SelectionManager selectionMgr, RoomSystem roomSystem, AvatarSystem avatarSystem)
        {
            this.selectionManager = selectionMgr;
            this.roomSystem = roomSystem;
            this.avatarSystem = avatarSystem;
        }
        public LightManager()
        {
        }
        
        /// <summary>
        /// The stored ambient value is set first, then both switches and the ambient lights are
        /// applied. Subscribers are told about the setting last, after the scene already reflects
        /// it.
        /// </summary>
        public void LoadLightSetting(LightSetting lightSetting)
        {
            fakeAmbientLightIntensity = lightSetting.AmbientLightIntensity;
            SwitchKeyLight(lightSetting.KeyLightIsOn);
            SwitchFillLight(lightSetting.FillLightIsOn);
            ChangeAmbientLightIntensity(lightSetting.AmbientLightIntensity);
            OnLightSettingsLoaded.OnNext(lightSetting);
        }
        
        /// <summary>
        /// The fill light is element 0. Nothing happens if the list is empty or that light is null,
        /// which includes a destroyed Unity light.
        /// </summary>
        public void SwitchFillLight(bool isOn)
        {
            if (realtimeLights == null)
            {
                return;
            }

            var lights = realtimeLights.ToList();
            if (lights.Count < 1 || lights[0] == null)
            {
                return;
            }


            if (lights.Count >= 1)
            {
                lights[0].enabled = isOn;
            }
        }

        public void ChangeAmbientLightIntensity(float value)
        {
            // Map rescales the slider from 0..1 to 0..0.7; for example, 0.5 becomes 0.35.
            float mapped = Map(value, 0, 1, 0, 0.7f);
            fakeAmbientLightIntensity = value; // the slider's value, which a loaded setting maps again
            // GameObject.Find searches by name on every call. If the object is absent, only the
            // stored slider value changes.
            GameObject directionalAmbientLightBox = GameObject.Find("Directional Ambient Lights Box(Clone)");
      
            if (directionalAmbientLightBox)
            {
                // The first child gets 0.2 less than the rest. With a mapped value of 0.35, child
                // 0 gets 0.15 and every other child gets 0.35. Each child must have a Light
                // component.
                directionalAmbientLightBox.transform.GetChild(0).GetComponent<Light>().intensity = mapped-.2f;
                for (int i = 1; i < directionalAmbientLightBox.transform.childCount; i++)
                {
                    directionalAmbientLightBox.transform.GetChild(i).GetComponent<Light>().intensity = mapped;
                }
            }
        }
        /// <summary>
        /// Linear mapping from [a1,a2] onto [b1,b2]: b1 + (s-a1)*(b2-b1)/(a2-a1). Inputs outside
        /// a1..a2 extrapolate past b1..b2.
        /// </summary>
        float Map(float s, float a1, float a2, float b1, float b2)
        {
            return b1 + (s-a1)*(b2-b1)/(a2-a1);
        }
        /// <summary>
        /// Reads intensity and enabled state straight from lights 0 and 1, so at least two realtime
        /// lights must exist. The ambient value is the stored slider value, not read from the
        /// scene.
        /// </summary>
        public LightSetting GetCurrentLightSetting()
        {
            var lights = realtimeLights.ToArray();
            return new LightSetting(fakeAmbientLightIntensity, lights[0].intensity, lights[1].intensity, lights[0].enabled, lights[1].enabled);
        }

        /// <summary>
        /// The key light is element 1. It is ignored when fewer than two lights exist or that entry
        /// is null.
        /// </summary>
        public void SwitchKeyLight(bool isOn)
        {
            if (realtimeLights == null)
            {
                return;
            }

            var lights = realtimeLights.ToList();
            if (lights.Count < 2 || lights[1] == null)
            {
                return;
            }

            if (lights.Count >= 2)
            {
                lights[1].enabled = isOn;
            }
        }

        /// <summary>
        /// The true flag lets an inactive avatar probe count. If the avatar has a probe, only that
        /// one is rendered; otherwise every active ReflectionProbe in the scene is re-rendered.
        /// </summary>
        public void UpdateProbes()
        {
            var AvatarReflectionProbe = avatarSystem.Avatar.gameObject.GetComponentInChildren<ReflectionProbe>(true);
            if(AvatarReflectionProbe != null)
            {
                AvatarReflectionProbe.RenderProbe();
                return;
            }

            var probes = Object.FindObjectsOfType(typeof(ReflectionProbe)) as ReflectionProbe[];
            foreach (var probe in probes)
            {
                probe.RenderProbe();
            }
        }

        private void UpdateRealtimeLights(Room room)
        {
            // A null room, or one without BoxRoom, turns every realtime light off.
            var shouldLightsBeActive = room != null && room.GetComponent<BoxRoom>() != null;

            foreach (var realtimeLight in realtimeLights)
            {
                if (realtimeLight == null)
                {
                    continue;
                }

                realtimeLight.enabled = shouldLightsBeActive;
            }
        }

        [System.Diagnostics.Conditional("DEBUG_LIGHTMANAGER")]
        private static void Log(string msg)
        {
        }

        /// <summary>
        /// The registries are HashSets, so a repeated Add has no effect, and removing an
        /// unregistered part does nothing.
        /// </summary>
        public void Add(Colorable colorable)
        {
            colorables.Add(colorable);
        }

        public void Remove(Colorable colorable)
        {
            colorables.Remove(colorable);
        }

        public void Add(ToggleableLight light)
        {
            toggleables.Add(light);
        }

        public void Remove(ToggleableLight light)
        {
            toggleables.Remove(light);
        }

        /// <summary>
        /// Ignores selection and toggles every registered light.
        /// </summary>
        public void SetEnabledForAll(bool enabled)
        {
            foreach (var toggle in toggleables)
            {
                toggle.Toggle(enabled);
            }
        }

        public void SetEnabledForSelected(bool enabled)
        {
            foreach (var toggle in toggleables)
            {
                // A part is matched to the selection through the nearest Item on itself or an
                // ancestor. Parts with no such Item are never changed by the selection-based
                // methods.
                var item = toggle.gameObject.GetComponentInParent<Item>();
                if (item == null)
                {
                    continue;
                }

                if (selectionManager.IsSelected(item))
                {
                    toggle.Toggle(enabled);
                }
            }
        }

        public void SetColorForSelected(Color color)
        {
            foreach (var colorable in colorables)
            {
                var item = colorable.gameObject.GetComponentInParent<Item>();
                if (item == null)
                {
                    continue;
                }

                if (selectionManager.IsSelected(item))
                {
                    colorable.SetColor(color);
                }
            }
        }
        
        /// <summary>
        /// Swaps the current room between its baked lights-on and lights-off states. It shows or
        /// hides the room's light objects and replaces lightmaps, baked probes and skybox. It also
        /// reassigns reflection probe textures and toggles emission. Without a room or light
        /// parent, nothing happens.
        /// </summary>
        public void SwitchRoomLightsTo(bool isActive)
        {
            if(roomSystem.Room == null || roomSystem.Room.RoomLightParent == null) {
                return;
            }

            roomSystem.Room.RoomLightParent.gameObject.SetActive(isActive);

            var lightData = new List<LightmapData>();

            Texture2D[] lightMaps = (isActive) ? roomSystem.Room.LightsOnLightMaps : roomSystem.Room.LightsOffLightMaps;
            Texture2D[] lightDirs = (isActive) ? roomSystem.Room.LightsOnLightDirs : roomSystem.Room.LightsOffLightDirs;
            // Lightmaps are replaced only when the chosen set is non-empty. The direction array is
            // read at the same indexes, so it needs at least as many entries.
            if(lightMaps.Length != 0)
            {
                for(int i = 0; i < lightMaps.Length; i++)
                {
                    LightmapData ld = new LightmapData();
                    ld.lightmapColor = lightMaps[i];
                    ld.lightmapDir = lightDirs[i];
                    lightData.Add(ld);
                }

                LightmapSettings.lightmaps = lightData.ToArray();
            }

            if(isActive)
            {
                // Baked probe data is replaced for whichever state is chosen; the skybox only when
                // one is assigned.
                LightmapSettings.lightProbes.bakedProbes = roomSystem.Room.LightsOnLightProbes;

                if(roomSystem.Room.LightsOnSkybox) {
                    RenderSettings.skybox = roomSystem.Room.LightsOnSkybox;
                }
            }
            else
            {
                LightmapSettings.lightProbes.bakedProbes = roomSystem.Room.LightsOffLightProbes;
            
                // If lights off skybox is available and non-null, set it.
                if(roomSystem.Room.LightsOffSkybox) {
                    RenderSettings.skybox = roomSystem.Room.LightsOffSkybox;
                }
            }

            // After the baked probe coefficients change, Tetrahedralize rebuilds the light probe
            // structure.
            LightProbes.Tetrahedralize();

            Texture[] reflectTexes = (isActive) ? roomSystem.Room.LightOnReflectionProbeTextures.ToArray() : roomSystem.Room.LightOffReflectionProbeTextures;

            // Textures are paired with the children of ReflectionProbesParent by index. Each child
            // needs a ReflectionProbe, and the texture array needs at least childCount entries.
            for(int i = 0; i < roomSystem.Room.ReflectionProbesParent.childCount; i++) {
                roomSystem.Room.ReflectionProbesParent.GetChild(i).GetComponent<ReflectionProbe>().bakedTexture = reflectTexes[i];
            }

            // Emission on every listed material follows the lights: the _EMISSION keyword is
            // enabled when on and disabled when off.
            foreach(Material material in roomSystem.Room.EmissionMaterials) {
                if(isActive) {
                    material.EnableKeyword("_EMISSION");
                }
                else {
                    material.DisableKeyword("_EMISSION");
                }
            }
        }
    }
}
