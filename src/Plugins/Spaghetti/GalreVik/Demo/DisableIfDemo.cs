/*
 * After injection, disables every Selectable under this object unless the license is the full
 * version, then removes itself so the check runs once.
 */
using Infrastructure.LoginAuthentication.Licensing;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.Demo
{
    public class DisableIfDemo:MonoBehaviour
    {
        private License license;
        
        [Inject]
        public void Inject(License license)
        {
            this.license = license;
        }

        private void Start()
        {
            if (license.Type != LicenseType.FullVersion)
            {
                var selectables = GetComponentsInChildren<Selectable>();
                foreach (var selectable in selectables)
                {
                    selectable.interactable = false;
                }
            }

            // Destroy(this) removes only this component, leaving the disabled controls in place.
            Destroy(this);
        }
    }
}
