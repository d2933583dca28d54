/*
 * Sets a sibling UI Text to show the license edition when Start runs, then removes this component.
 */
using Infrastructure;
using Infrastructure.LoginAuthentication.Licensing;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.Util.Licensing
{
    [RequireComponent(typeof(Text))]
    public class SetDemoText : MonoBehaviour
    {
        private License license;

        [Inject]
        public void Inject(License license)
        {
            this.license = license;
        }

        private void Start()
        {
            var textComp = GetComponent<Text>();
            // Anything other than FullVersion shows "DEMO". Zenject's Inject call must have run
            // before Start, because license is read here.
            textComp.text = license.Type != LicenseType.FullVersion ? "DEMO" : "VOLLVERSION";
            
            Destroy(this);
        }
    }
}
