/*
 * Holds one colour for an object and pushes it to every light, emission and material colour
 * component found among its children. Initialize registers the object with LightManager and
 * watches the Color field, so any change reaches the children, including a direct field write. It
 * then collects the child components and adopts the first light's colour as the starting value.
 * OnDestroy removes the registration again.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Manager;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Model.Behaviour.Colorables {
    public class Colorable : MonoBehaviour, IInitializable {
        public Color Color;

        ColorableAffectEmissionColor[] affectedEmissionColors;
        ColorableAffectLightColor[] affectedLightColors;
        ColorableAffectMaterialColor[] affectedMaterialColor;

        public bool ColorAll;

        LightManager lightManager;
        
        [Inject]
        [UsedImplicitly]
        void Inject(LightManager lightMgr) {
            lightManager = lightMgr;
        }
        
        /// <summary>
        /// Set color and update all linked objects
        /// </summary>
        /// <param name="c"></param>
        public void SetColor(Color c) {
            Color = c;
            UpdateColorables();
        }

        /// <summary>
        /// Returns RGBA hex without a leading '#', e.g. opaque red gives FF0000FF; SetColor(string)
        /// accepts this form back.
        /// </summary>
        public string ColorHEX() {
            return ColorUtility.ToHtmlStringRGBA(Color);
        }

        public void SetColor(string hex) {
            // A '#' is added when missing, so both FF0000FF and #FF0000FF parse; an unparsable
            // string leaves the colour unchanged.
            if (ColorUtility.TryParseHtmlString(hex.StartsWith("#") ? hex : "#" + hex, out var c)) {
                SetColor(c);
            }
        }

        public void UpdateColorables() {
            // Each array is null until Initialize fills it, and destroyed children are skipped, so
            // this can run at any time, including before the arrays exist.
            if (affectedLightColors != null) {
                foreach (var lightColor in affectedLightColors) {
                    if (lightColor == null)
                        continue;
                    
                    lightColor.SetColor(Color);
                }
            }

            if (affectedEmissionColors != null) {
                foreach (var emissionColor in affectedEmissionColors) {
                    if (emissionColor == null)
                        continue;
                    
                    emissionColor.SetEmissionColor(Color);                    
                }
            }

            if (affectedMaterialColor != null) {
                foreach (var materialColor in affectedMaterialColor) {
                    if (materialColor == null)
                        continue;
                    
                    materialColor.SetMaterialColor(Color);
                }
            }
        }

        public void Initialize() {
            lightManager.Add(this);
            this.ObserveEveryValueChanged(i => i.Color).Subscribe(color => {
                UpdateColorables();
            }).AddTo(this);
            
            //fill affected colors
            affectedEmissionColors = GetComponentsInChildren<ColorableAffectEmissionColor>();
            affectedLightColors = GetComponentsInChildren<ColorableAffectLightColor>();
            affectedMaterialColor = GetComponentsInChildren<ColorableAffectMaterialColor>();

            // Taking the light's current colour makes that light the source of the initial value;
            // the watcher then spreads it to the emission and material components.
            if (affectedLightColors.Any())
                Color = affectedLightColors.First().AffectedLight.color;
        }

        void OnDestroy() {
            // lightManager is null when injection never ran, and then the removal is skipped.
            lightManager?.Remove(this);
        }

        [System.Diagnostics.Conditional("DEBUG_COLORABLE")]
        static void Log(string msg) { }
    }
}
