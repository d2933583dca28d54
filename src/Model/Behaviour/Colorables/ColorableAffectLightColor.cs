/*
 * Forwards a colour to the Light on the same object, fetching the component lazily and fetching it
 * again if the cached one has been destroyed.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Model.Behaviour.Colorables {
    [RequireComponent(typeof(Light))]
    public class ColorableAffectLightColor : MonoBehaviour {
        Light lightC;
        public Light AffectedLight {
            get {
                if (lightC == null) {
                    lightC = GetComponent<Light>();
                }

                return lightC;
            }
        }

        public void SetColor(Color color) {
            AffectedLight.color = color;
        }
    }
}
