/*
 * Binds visual assets from serialized settings objects into the Zenject container when
 * InstallBindings runs. Colors, the line renderer settings and the marquee selection image are
 * single bindings. Materials and prefabs are bound by id, most by string, so consumers must inject
 * with the matching id. No-path icons come from a memory pool parented under a persistent Icons
 * object. Every settings field must be assigned in the asset, since each group reads from them.
 */
using UI.Visualization.Icons;
using Plugins.Spaghetti.GalreVik.BpConnect.Config;
using Plugins.GalreVik.BoxImporter;
using UI.Visualization;
using UI.Visualization.Lines;
using UI.Visualization.Selection;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zen.Installer.FromAsset
{
    [CreateAssetMenu(fileName = "VisualsInstaller", menuName = "GoinPlaces/Installers/Visuals")]
    public class VisualsInstaller : ScriptableObjectInstaller<VisualsInstaller>
    {
        [Tooltip("Configure which settings and prefabs are used for Selection")]
        public SelectionSettings SelectionSettings;

        [Tooltip("Configure which settings and prefabs are used for Selection")]
        public PlacementVisualizationSettings PlacementVisualizationSettings;

        [Tooltip("Configure which materials are used for LineRenderers")]
        public LineRendererSettings LineRendererSettings;

        [Tooltip("Configure which Icons are used for LineRenderers")]
        public IconSettings IconSettings;

        [Tooltip("Configure which Icons are used for LineRenderers")]
        public BoxImporterSettings BoxImporterSettings;

        [Tooltip("Configure which colors to use for the BpConnect System")]
        public BpColors BpColorSettings;

        public CustomMaterials CustomMaterials;

        public override void InstallBindings()
        {
            InstallColors();
            InstallImages();
            InstallIcons();
            InstallMaterials();
            InstallPrefabs();
        }

        private void InstallColors()
        {
            // With AsSingle, every BpColors injection gets this one asset.
            Container.Bind<BpColors>().FromInstance(BpColorSettings).AsSingle();
        }

        private void InstallImages()
        {
            //Bind Images
            Container.Bind<Image>().WithId("MarqueeSelectionImageID")
                .FromComponentInNewPrefab(SelectionSettings.MarqueeSelectionImage.gameObject)
                .WithGameObjectName("Marquee Selection Rectangle").UnderTransformGroup("Images").AsSingle();
        }

        private void InstallMaterials()
        {
            //Bind materials
            Container.Bind<Material>().WithId("IsSelectedMaterial").FromInstance(SelectionSettings.IsSelectedMaterial);

            Container.Bind<Material>().WithId("PlacementBlockedMaterial").FromInstance(PlacementVisualizationSettings.PlacementBlockedMaterial);

            Container.Bind<Transform>().WithId("WallMeasurementTextPrefabID").FromInstance(PlacementVisualizationSettings.WallMeasurementTextPrefab);

            Container.Bind<Material>().WithId("LineRenderererMaterialGreyID").FromInstance(LineRendererSettings.GreyMaterial);
            Container.Bind<Material>().WithId("LineRenderererMaterialGreenID").FromInstance(LineRendererSettings.GreenMaterial);
            Container.Bind<Material>().WithId("LineRenderererMaterialYellowID").FromInstance(LineRendererSettings.YellowMaterial);
            Container.Bind<Material>().WithId("LineRenderererMaterialRedID").FromInstance(LineRendererSettings.RedMaterial);

            Container.Bind<LineRendererSettings>().FromInstance(LineRendererSettings).AsSingle();

            Container.Bind<Material>().WithId("BoxDefaultMaterialID").FromInstance(BoxImporterSettings.BoxDefaultMaterial);
            Container.Bind<Material>().WithId("BoxDefaultMaterial2020ID").FromInstance(BoxImporterSettings.BoxDefaultMaterial2020);

            // This id is the CustomMaterial.Glass value rather than a string.
            Container.Bind<Material>().WithId(CustomMaterial.Glass).FromInstance(CustomMaterials.GlassMaterial);
        }

        private void InstallIcons()
        {
            GameObject iconsParent = new GameObject("Icons");
            // DontDestroyOnLoad keeps the pool's parent, and so the pooled icons, across scene
            // loads.
            GameObject.DontDestroyOnLoad(iconsParent);

            //No Path
            Container.BindMemoryPool<Icon, Icon.Pool>().WithId("NoPathIconPool").FromNewComponentOnNewPrefab(IconSettings.NoPathIconPrefab).UnderTransform(iconsParent.transform);
        }

        private void InstallPrefabs()
        {
            //Visuals of custom data
            Container.Bind<Transform>().WithId("PostProcessingVolumePrefabID").FromInstance(BoxImporterSettings.PostProcessingVolumePrefab);
            Container.Bind<Transform>().WithId("ReflectionProbePrefabID").FromInstance(BoxImporterSettings.ReflectionProbePrefab);
            Container.Bind<Transform>().WithId("DirectionalAmbientLightsPrefabID").FromInstance(BoxImporterSettings.DirectionalAmbientLightsPrefab);
        }
    }
}
