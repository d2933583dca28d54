/*
 * Sets the main colour of the assigned Renderer's own material instance, leaving shared materials
 * untouched.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Model.Behaviour.Colorables {
    public class ColorableAffectMaterialColor : MonoBehaviour {
        public Renderer Renderer;

        public void SetMaterialColor(Color color) {
            Renderer.material.color = color;
        }
    }
}
