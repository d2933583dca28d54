/*
 * Keeps the DeCompress result of a child renderer's main texture, lets callers replace it from a
 * Texture2D, raw image bytes or LZ4-compressed image bytes, and exports it as JPEG. Awake finds
 * the renderer, destroying this component if there is none, and reads the texture from either the
 * override material slot or the main material. Each byte setter builds a temporary Texture2D and
 * routes it through SetTexture(Texture2D). That method stores the DeCompress result, destroys its
 * input and pushes the stored texture to _MainTex and _EmissionMap, after which unused assets are
 * unloaded one frame later.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using LZ4Sharp;
using UniRx;

namespace MelnoRex.StandDesigner.Model.Mono 
{ 
    public class Textureable : MonoBehaviour
    {
        private Texture2D texture;
        private Renderer renderer;

        /// <summary>
        /// Zero means only the main material is used; a nonzero index inside the materials array
        /// also targets that slot. For example, 2 with three materials uses materials[2], while 3
        /// with three materials falls back to the main material.
        /// </summary>
        [SerializeField] private int overrideMaterialIndex;

        public byte[] TextureBytes()
        {
            if(texture == null)
                return null;

            // Returns null before any texture exists; otherwise returns a JPEG at quality 60.
            return texture.EncodeToJPG(60);
        }

        private void Awake()
        {
            renderer = GetComponentInChildren<Renderer>();
            if (renderer == null)
            {
                Destroy(this);
                return;
            }

            if (overrideMaterialIndex != 0 && renderer.materials.Length != 0 && overrideMaterialIndex < renderer.materials.Length)
            {
                texture = ((Texture2D)renderer.materials[overrideMaterialIndex].GetTexture("_MainTex"))?.DeCompress();
            }
            else
            {
                texture = ((Texture2D)renderer.material.GetTexture("_MainTex"))?.DeCompress();
            }
        }

        public Texture2D GetTexture()
        {
            return texture;
        }

        public void SetTexture(Texture2D texture)
        {
            // The passed texture is destroyed right after this, so callers must not use it once
            // this method returns.
            this.texture = (Texture2D) texture.DeCompress();
            Destroy(texture);
            UpdateTexture();
        }

        public void SetTextureFromLZ4(byte[] bytes)
        {
            // Null or empty input only logs the object name and leaves the current texture in
            // place.
            if (bytes == null || bytes.Length == 0)
            {
                Debug.Log("Error loading texture; received no bytes for this textureable:" + transform.name);
                return;
            }

            bytes = LZ4.Decompress(bytes);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            SetTexture(texture);

            if(texture != null)
                    Destroy(texture);
        }

        public void SetTexture(byte[] bytes)
        {
            if(bytes == null || bytes.Length == 0)
            {
                Debug.Log("Error loading texture; received no bytes for this textureable:" + transform.name);
                return;
            }

            Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            SetTexture(texture);

            if(texture != null)
                Destroy(texture);
        }

        private void UpdateTexture()
        {
            renderer.material.SetTexture("_MainTex", texture);
            renderer.material.SetTexture("_EmissionMap", texture);

            if (overrideMaterialIndex != 0 && renderer.materials.Length != 0 && overrideMaterialIndex < renderer.materials.Length)
            {
                renderer.materials[overrideMaterialIndex].SetTexture("_MainTex", texture);
                renderer.materials[overrideMaterialIndex].SetTexture("_EmissionMap", texture);
            }

            CheckForDispose();
        }

        /// <summary>
        /// Waiting one frame lets the material change take effect before
        /// Resources.UnloadUnusedAssets frees textures that are no longer referenced.
        /// </summary>
        private async void CheckForDispose()
        {
            await Observable.NextFrame();
            Resources.UnloadUnusedAssets();
        }

        public void ClearTexture()
        {
            renderer.material.SetTexture("_MainTex", null);
            renderer.material.SetTexture("_EmissionMap", null);

            if (overrideMaterialIndex != 0)
            {
                renderer.materials[overrideMaterialIndex].SetTexture("_MainTex", null);
                renderer.materials[overrideMaterialIndex].SetTexture("_EmissionMap", null);
            }
            
            texture = null;
        }
    }
}
