/*
 * Exports the top-down layout plan as an SVG file. The hotkey switches the top-down camera to
 * fullscreen, builds a free file path under a "layouts" folder in the writeable directory, and
 * starts the exporter component created during injection. When the exporter raises Exported with
 * the SVG text, SetSVGString puts the camera back and republishes the text through SvgString.
 * Inject must run before any export, because it creates the exporter and stores every system used
 * here.
 */
using ImgSpc;
using ImgSpc.Exporters;
using Plugins.GalreVik.Cursors;
using Plugins.GalreVik.Scenes;
using Plugins.Spaghetti.GalreVik.Util.Attributes;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using UnityEngine;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using System;
using System.Diagnostics;
using Systems;
using Systems.Persistence.Presets;
using UniRx;
using Zenject;

namespace Manager
{
    public class ExportManager : IDisposable, IExportManager, ITickable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        private ImgSpcExporter svgExporter;
        /// <summary>
        /// Last exported SVG text; force-notify makes subscribers fire even when the same text is
        /// exported twice.
        /// </summary>
        public ReactiveProperty<string> SvgString = new ReactiveProperty<string>();
        private CameraSystem cameraSystem;
        private ScreenSystem screenSystem;
        private ActivePresetSystem activePresetSystem;
        private SceneSystem sceneSystem;
        private IFileSystem fileSystem;

        [Inject]
        public void Inject(CameraSystem camSys, ScreenSystem screenSystem, ActivePresetSystem activePresetSystem,
            SceneSystem sceneSystem, IFileSystem fileSystem)
        {
            // Hosts the exporter on a new GameObject created here; this class neither parents nor
            // destroys it.
            svgExporter = new GameObject("SVGExporter").AddComponent<ImgSpcExporter>();
            svgExporter.ExportMethod = "svg";
            // Completion path: the exporter hands the finished SVG text to SetSVGString through
            // this event.
            svgExporter.Exported += SetSVGString;
            this.screenSystem = screenSystem;
            this.activePresetSystem = activePresetSystem;
            this.sceneSystem = sceneSystem;
            this.fileSystem = fileSystem;

            cameraSystem = camSys;
        }

        public void ExportLayoutPlanSVG()
        {
            //Update topdown cam to fullscreen
            cameraSystem.TopdownCamera.ToFullscreen();
            
            // The name combines the scene's display name and the short date; slashes and
            // backslashes are stripped next because short date formats can contain them.
            var file = $"Layout_Plan_{sceneSystem.CurrentScene.GetDisplayName()}_{DateTime.Now.ToShortDateString()}";

            file = file.Replace("/", "");
            file = file.Replace("\\", "");
            file = GetLayoutsFolder() + "\\" + file;

            if (activePresetSystem != null && activePresetSystem.Preset != null)
            {
                svgExporter.SetFilename(file);
                file += ".svg";
            }
            else
            {
                file += ".svg";
            }

            UnityEngine.Debug.Log($"does file exist at path? -> {file} {System.IO.File.Exists(file)}");
            var i = 0;
            // Appends a counter until the path is free; e.g. if Layout_Plan_X.svg exists the next
            // try is Layout_Plan_X_1.svg, and if that exists too, stripping ".svg" and appending
            // _2 gives Layout_Plan_X_1_2.svg.
            while (System.IO.File.Exists(file))
            {
                i++;
                file = file.Replace(".svg", "") + "_" + i + ".svg";
            }
            // This call sets the final name, including the .svg extension, and overrides the one
            // set in the preset branch above.
            svgExporter.SetFilename(file);

            svgExporter.OpenInFileExplorer = true;
            svgExporter.Export();
        }

        private void ResetCam()
        {
            // Runs after the export finishes; it returns the top-down camera to the right-hand
            // screen only while a fullscreen mode is active.
            if(screenSystem.ScreenType != FullscreenType.None)
                cameraSystem.TopdownCamera.ToRightScreen();
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }

        public void SetSVGString(string data)
        {
            ResetCam();
            SvgString.SetValueAndForceNotify(data);
        }

        private string GetLayoutsFolder()
        {
            // On failure this logs an error and returns null instead of throwing.
            var writeableDirectory = fileSystem.GetDefaultWriteableDirectory();
            if (string.IsNullOrEmpty(writeableDirectory))
            {
                UnityEngine.Debug.LogError("Unable to find writeable location for layouts");
                return null;
            }

            // Layouts go in a "layouts" subfolder, which is created if it is missing.
            writeableDirectory = System.IO.Path.Combine(writeableDirectory, "layouts");

            if (fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(writeableDirectory))
            {
                return writeableDirectory;
            }

            UnityEngine.Debug.LogError($"Unable to create directory for layouts at {writeableDirectory}");
            return null;
        }

        public void Tick()
        {
            // Export starts when the key is released, not when it is pressed.
            if(SmartKeys.GetUp.SVGPlan)
                ExportLayoutPlanSVG();
        }

        [Conditional("DEBUG_EXPORTMANAGER")]
        private static void Log(string msg)
        {
        }
    }
}
