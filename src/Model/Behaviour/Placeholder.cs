using System.Collections.Generic;
using Plugins.GalreVik.Util.Rendering;
using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// A stand-in box for an item the user pictures with own images: its scale and six textures (as its message pack and the
    /// preset importer carry six), one per face (material) when it is a cube; otherwise its material shows the first.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class Placeholder : MonoBehaviour
    {
        private const int MaxTextureSize = 1024;

        public bool IsCube;

        private Texture2D[] textures;

        private Texture2D[] Textures => textures ??= NewTextures();

        private Texture2D[] NewTextures()
        {
            var result = new Texture2D[6];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Texture2D.whiteTexture.DeCompress();
            }
            return result;
        }

        public Vector3 GetScale() => transform.localScale;

        public void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public int GetTextureCount() => Textures.Length;

        public Texture2D GetTexture(int index) => Textures[index];

        public IEnumerable<Texture2D> GetTextures() => Textures;

        public void SetTextureDataToMaterial(byte[] data, int index, bool scaleTexture)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(data);
            if (scaleTexture)
            {
                TextureUtil.SetMaxSize(texture, MaxTextureSize);
            }
            SetTexture(texture, index);
        }

        public void SetRawTextureDataToMaterial(int width, int height, byte[] data, int index)
        {
            var texture = new Texture2D(width, height);
            texture.LoadImage(data);
            SetTexture(texture, index);
        }

        public void SetRawTextureDataToMaterial(int width, int height, string base64Data, int index)
        {
            SetRawTextureDataToMaterial(width, height, System.Convert.FromBase64String(base64Data), index);
        }

        private void SetTexture(Texture2D texture, int index)
        {
            Textures[index] = texture;
            if (!IsCube && index > 0)
                return; // not a cube: its one material shows the first texture
            var renderer = GetComponent<Renderer>();
            var material = IsCube && index < renderer.sharedMaterials.Length ? renderer.materials[index] : renderer.material;
            material.mainTexture = texture;
        }
    }
}
