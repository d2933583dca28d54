using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Chroma key of an item's screen: the key colour, threshold and smoothing of its material, and the tiling
    /// (indices 0, 1) and offset (2, 3) of the keyed texture.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class Chroma : MonoBehaviour
    {
        private const string ColorProperty = "_MaskCol";
        private const string ThresholdProperty = "_Sensitivity";
        private const string SmoothingProperty = "_Smooth";

        private Material Material => GetComponent<Renderer>().material;

        public Color GetColor() => Material.GetColor(ColorProperty);
        public void SetColor(Color color) => Material.SetColor(ColorProperty, color);
        public float GetThreshold() => Material.GetFloat(ThresholdProperty);
        public void SetThreshold(float threshold) => Material.SetFloat(ThresholdProperty, threshold);
        public float GetSmoothing() => Material.GetFloat(SmoothingProperty);
        public void SetSmoothing(float smoothing) => Material.SetFloat(SmoothingProperty, smoothing);
        public float GetTilingX() => Material.mainTextureScale.x;
        public float GetTilingY() => Material.mainTextureScale.y;
        public float GetOffsetX() => Material.mainTextureOffset.x;
        public float GetOffsetY() => Material.mainTextureOffset.y;

        public void SetChromaTilingOffsetVector(int index, float value)
        {
            Vector2 tiling = Material.mainTextureScale, offset = Material.mainTextureOffset;
            if (index < 2)
            {
                tiling[index] = value;
                Material.mainTextureScale = tiling;
            }
            else
            {
                offset[index - 2] = value;
                Material.mainTextureOffset = offset;
            }
        }
    }
}
