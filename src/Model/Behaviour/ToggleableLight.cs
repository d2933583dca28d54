/*
 * Wraps the required Light so a LightManager can switch it. Initialize registers the component and
 * OnDestroy unregisters it, and both steps are skipped when no manager was injected.
 */
using JetBrains.Annotations;
using Manager;
using UnityEngine;
using Zenject;

namespace Model.Behaviour
{
    [RequireComponent(typeof(Light))]
    public class ToggleableLight : MonoBehaviour, IInitializable
    {
        private LightManager lightManager;

        [UsedImplicitly]
        [Inject]
        private void Inject(LightManager lightMgr)
        {
            lightManager = lightMgr;
        }

        private Light lightC;

        public Light AffectedLight
        {
            get
            {
                // The Light is looked up once and then cached.
                if (lightC == null)
                {
                    lightC = GetComponent<Light>();
                }

                return lightC;
            }
        }

        public void Toggle(bool isOn)
        {
            AffectedLight.enabled = isOn;
        }

        public void Initialize()
        {
            lightManager?.Add(this);
        }

        private void OnDestroy()
        {
            lightManager?.Remove(this);
        }
    }
}
