using Main.Galmeno;
using Plugins.GalreVik.BoxImporter;
using UnityEngine;
using Zenject;

namespace Plugins.GalreVik.Util.Rendering
{
    /// <summary>
    ///     Contains different methods regarding materials and textures for the boxes and faces.
    /// </summary>
    public class TextureUtil
    {
        public static Material glassMaterial;

        [Inject]
        public TextureUtil([Inject(Id = CustomMaterial.Glass)] Material glassMat)
        {
            glassMaterial = glassMat;
        }

        public static void SetTextureOffset(GameObject go, Vector2 offset)
        {
            if (go == null)
            {
                return;
            }

            go.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        }

        public static void SetTextureOffset(Material mat, Vector2 offset)
        {
            mat.SetTextureOffset("_MainTex", offset);
        }

        /// <summary>
        ///     We have special texture offset for our wall. That is why we use a special method.
        /// </summary>
        /// <param name="go"></param>
        public static void SetTextureOffsetWall(GameObject go, Vector2 offset)
        {
            if (go == null)
            {
                return;
            }

            go.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        }

        public static void SetTextureWrappingMode(GameObject go, bool texIsClamped)
        {
            if (go == null)
            {
                Debug.Log("error! was null");

                return;
            }

            go.GetComponent<Renderer>().material.mainTexture.wrapMode = texIsClamped ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
        }

        public static void SetTextureWrappingMode(Material mat, bool texIsClamped)
        {
            mat.mainTexture.wrapMode = texIsClamped ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
        }

        public static void SetTexture(GameObject go, string textureName, byte[] bytes)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(bytes);
            Material goMat = go.GetComponent<Renderer>().material;
            goMat.mainTexture = tex;
            goMat.mainTexture.name = textureName;
            goMat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
        }

        public static void SetTexture(Material mat, string textureName, byte[] bytes)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(bytes);
            mat.mainTexture = tex;
            mat.mainTexture.name = textureName;
            mat.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
        }

        public static void ChangeTextureRotation(GameObject target, float value)
        {
            target.GetComponentInChildren<Renderer>().material.SetFloat("_Rotation", value);
        }

        public static void ChangeTextureRotation(Material mat, float value)
        {
            mat.SetFloat("_Rotation", value);
        }

        public static void ChangeToCustomMaterial(GameObject target, CustomMaterial mat)
        {
            if (mat == CustomMaterial.Glass)
            {
                target.GetComponentInChildren<Renderer>().material = glassMaterial;
            }
        }

        public static void ChangeToCustomMaterial(Material target, CustomMaterial mat)
        {
            if (mat == CustomMaterial.Glass)
            {
                target.shader = glassMaterial.shader;
                target.CopyPropertiesFromMaterial(glassMaterial);
            }
        }

        public static void SetMaxSize(Texture2D tex, int maxSize)
        {
            if (tex.width > tex.height)
            {
                // Texture is landscape

                if (tex.width > maxSize)
                {
                    // Landscape texture is larger than max size

                    // aspect-ratio is allways the same no matter the new size
                    float aspect = (float)tex.width / maxSize;
                    // 1.3 = 2000 / 1500

                    // division by aspect-ratio is for shrinking width to maxSize and height to a proportionally correct size.
                    float newHeight = tex.height / aspect;

                    TextureScale.Bilinear(tex, maxSize, (int)newHeight);
                }

                else if (tex.height > maxSize)
                {
                    // division here is for shrinking the height to maxSize and width to a proportionally correct size.
                    float aspect = (float)tex.height / maxSize;
                    float newWidth = tex.width / aspect;

                    TextureScale.Bilinear(tex, (int)newWidth, maxSize); // pass these new variables to the scale-script that executes the process on given texture
                }
            }
            else
            {
                // Texture is portrait or square

                if (tex.height > maxSize)
                {
                    // Portrait texture is larger than max size

                    // aspect-ratio is allways the same no matter the new size
                    float aspect = (float)tex.height / maxSize;
                    // 1.3 = 2000 / 1500

                    // division by aspect-ratio is for shrinking height to maxSize and width to a proportionally correct size.
                    float newWidth = tex.width / aspect;

                    TextureScale.Bilinear(tex, (int)newWidth, maxSize);
                }

                else if (tex.width > maxSize)
                {
                    // division here is for shrinking the width to maxSize and height to a proportionally correct size.
                    float aspect = (float)tex.width / maxSize;
                    float newHeight = tex.height / aspect;

                    TextureScale.Bilinear(tex, maxSize, (int)newHeight); // pass these new variables to the scale-script that executes the process on given texture
                }
            }
        }

        [System.Diagnostics.Conditional("DEBUG_TEXTUREUTIL")]
        private static void Log(string msg)
        {
        }
    }
}
