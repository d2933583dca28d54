/*
 * Applies settings stored in .booth files to booths in the scene. A load sets the target booth and
 * a caching flag, then either asks the file browser for a file or reuses a cached path. The file
 * callback reads those shared fields and parses the JSON. It copies per-item data onto the booth's
 * items by position and overwrites the exhibitor ID. Textures decoded from large payloads are
 * gathered so a scale popup can be shown and DownScaleTextures can cap them.
 */
using Model.Behaviour.Colorables;
using SFB;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelnoRex.StandDesigner.Model.Mono;
using Systems;
using Manager;
using Newtonsoft.Json;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using UI.DetailView;
using UnityEngine;
using Zenject;
using Plugins.GalreVik.Util.Rendering;

namespace Main.Galmeno.Manager.BoothImporter
{
    public class BoothImporter : IInitializable
    {
        /// <summary>
        /// Path remembered during a batch load so later booths can reuse it; PrepareLoadBoothDatas
        /// resets it to empty when the batch ends.
        /// </summary>
        private string                 cachedBoothPath;
        /// <summary>
        /// Set by LoadBoothData and read later by LoadBoothFile when the file callback runs, so the
        /// callback acts on whichever values were set most recently.
        /// </summary>
        private bool                   cacheBoothPath;
        private Booth                 selectedBooth;
        private WebAPI                 webAPI;
        private SelectionManager       selectionManager;
        /// <summary>
        /// Rebuilt by LoadItemSettingsForBooth with textures whose source bytes exceed 2,000,000;
        /// DownScaleTextures works on this list.
        /// </summary>
        private List<Texture2D> texturesToScale = new List<Texture2D>();
        private IFileBrowserSystem fileBrowserSystem;
        private DetailViewSystem detailViewSystem;

        [Inject]
        public void Inject(WebAPI webAPI, SelectionManager selectionManager, IFileBrowserSystem fileBrowserSystem, DetailViewSystem detailViewSystem) {
            this.webAPI = webAPI;
            this.selectionManager = selectionManager;
            this.fileBrowserSystem = fileBrowserSystem;
            this.detailViewSystem = detailViewSystem;
        }

        /// <summary>
        /// When the argument is true, limits every collected texture to 512 through
        /// TextureUtil.SetMaxSize; when false nothing changes. The list itself is not cleared here.
        /// </summary>
        public void DownScaleTextures(bool p0)
        {
            if (p0)
            {
                foreach (var texture in texturesToScale)
                    TextureUtil.SetMaxSize(texture, 512);
            }
        }

        public void Initialize() { Subscribe(); }

        private void Subscribe()
        {
        }

        private async void LoadBoothData(Booth _selectedBooth, bool _cacheBoothPath = false) {
            selectedBooth = _selectedBooth;
            cacheBoothPath = _cacheBoothPath;

            // Prompts whenever no path is cached or caching is off; PrepareLoadBoothData passes
            // false, so a single-booth load always prompts.
            if (string.IsNullOrEmpty(cachedBoothPath) || (_cacheBoothPath == false)) {
                ExtensionFilter boothFilter = new ExtensionFilter("Booth File", "booth");
                fileBrowserSystem.OpenFile("Open File", "", boothFilter, LoadBoothFile);
            } else {
                LoadBoothFile(cachedBoothPath);
            }
        }

        private void LoadBoothFile(string path) {
            // A path that does not exist ends the load with no change to the booth.
            if (File.Exists(path)) {
                // Only an existing path is cached, so a bad pick is not reused for later booths.
                if (cacheBoothPath) {
                    cachedBoothPath = path;
                }
                BoothData boothData = LoadBoothFromDisk(path);
                // A file with no item entries leaves the booth untouched, exhibitor ID included.
                if (boothData.ItemExportDatas.Length == 0) {
                    Debug.Log("[BoothImporter] Did not receive any booth data");
                    return;
                }
                // Item settings are applied first; the exhibitor ID below is still overwritten
                // even when LoadItemSettingsForBooth stops on a count mismatch.
                LoadItemSettingsForBooth(selectedBooth.GetComponentsInChildren<BoothItem>(), boothData);
                // overwrite
                selectedBooth.ExhibitorID = boothData.BoothExhibitorID;
            }
        }

        private async void ImportFromDownloadedData(byte[] content) {
            if (content.Length == 0) { return; }

            Debug.Log("[ImportController] received data from web...trying to deserialize");
            string data = System.Text.Encoding.UTF8.GetString(content);
            Debug.Log(data);
            BoothData boothData = JsonConvert.DeserializeObject<BoothData>(data);

            if (boothData.ItemExportDatas.Length == 0) {
                Debug.Log("[ImportController] Did not receive any booth data");
            }
        }

        /// <summary>
        /// Pairs scene items and file entries by index, so the order returned by
        /// GetComponentsInChildren decides which entry lands on which item.
        /// </summary>
        private void LoadItemSettingsForBooth(BoothItem[] items, BoothData data) {
            // A count mismatch returns before any item is changed.
            if (!items.Length.Equals(data.ItemExportDatas.Length)) {
                Debug.Log("[BoothImporter] Error. Will not load booth file. Item count in file and in registry differ.");
                return;
            }
            for (int i = 0; i < items.Length; i++) {
                items[i].Id = data.ItemExportDatas[i].Id;
                Textureable textureComp = items[i].GetComponentInChildren<Textureable>();
                if (textureComp != null) {
                    // Null or empty texture bytes clear the texture instead of keeping the
                    // previous one.
                    if (data.ItemExportDatas[i].TextureBytes != null && data.ItemExportDatas[i].TextureBytes.Length > 0) {
                        textureComp.SetTextureFromLZ4(data.ItemExportDatas[i].TextureBytes);
                    } else {
                        textureComp.ClearTexture();
                    }
                }
                Colorable colorComp = items[i].GetComponentInChildren<Colorable>();
                if (colorComp != null) { colorComp.SetColor(data.ItemExportDatas[i].ColorHEX); }
                Videoable videoComp = items[i].GetComponentInChildren<Videoable>();
                if (videoComp != null) { videoComp.SetNewVideoURL(data.ItemExportDatas[i].VideoURL); }
            }

            // Second pass rebuilds the scale list from this load only. For example, an entry with
            // 2,500,000 texture bytes is added and one with 1,900,000 is not.
            texturesToScale.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                Textureable textureComp = items[i].GetComponentInChildren<Textureable>();
                if (textureComp != null && data.ItemExportDatas[i].TextureBytes != null && data.ItemExportDatas[i].TextureBytes.Length > 2000000)
                {
                    texturesToScale.Add(textureComp.GetTexture());
                }
            }

            if (texturesToScale.Count > 0) {
                // The popup is shown once per load, and only when at least one texture qualifies.
                detailViewSystem.DetailItemViewUISystem.ShowTextureScalePopup(TextureScaleContext.BOOTHIMPORTER, "", 0);
            }
        }

        /// <summary>
        /// Reads the whole file as text and deserializes it with Json.NET.
        /// </summary>
        private BoothData LoadBoothFromDisk(string path) { return JsonConvert.DeserializeObject<BoothData>(File.ReadAllText(path)); }

        public void PrepareLoadBoothData(Booth booth) { LoadBoothData(booth); }

        public void PrepareLoadBoothDatas(IEnumerable<Booth> booths)
        {
            // An empty sequence returns early and leaves any cached path in place.
            if (booths.Count() <= 0) { return; }

            // Materialized once so the sequence is not enumerated a second time.
            Booth[] selectedBooths = booths.ToArray();

            foreach (Booth currBooth in selectedBooths) {
                if (currBooth == null) { continue; }
                // Each booth is deselected before its data loads and reselected after its visuals
                // update.
                selectionManager.Deselect(currBooth);
                // Caching is on, so once the callback has stored a path, later booths in this
                // batch reuse it without another prompt.
                LoadBoothData(currBooth, true);
                currBooth.UpdateVisuals();
                selectionManager.Select(currBooth, true);
            }

            // Clearing the cache makes the next batch prompt again.
            cachedBoothPath = "";
        }
    }
}
