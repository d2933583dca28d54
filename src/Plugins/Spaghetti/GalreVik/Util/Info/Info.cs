/*
 * Builds a multi-line report of device, processor, graphics-capability and quality settings and
 * writes it to the Unity log once, when the class is first used. The class also exposes a coarse
 * platform value, worked out a single time from the running player. Because a static constructor
 * runs before any static member is accessed, the first read of CurrentPlatform is what triggers
 * the log. Nothing here holds state beyond that platform value.
 */
using System.Text;
using Infrastructure;
using Infrastructure.LoginAuthentication.Identification;

using UnityEngine;
using Debug = UnityEngine.Debug;


namespace Plugins.Spaghetti.GalreVik.Util.Info
{
    public static class Info
    {
        /// <summary>
        /// Chosen once from Application.platform and fixed for the run. WebGLPlayer maps to WebGL,
        /// and either OSXPlayer or OSXEditor maps to Osx. Every other runtime platform falls
        /// through to Windows, including Linux players and the Windows editor.
        /// </summary>
        public static Platform CurrentPlatform { get; } =
            Application.platform == RuntimePlatform.WebGLPlayer ? Platform.WebGL
            : Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor ? Platform.Osx
            : Platform.Windows;

        /// <summary>
        /// Runs exactly once per app domain, after the CurrentPlatform initializer above has been
        /// assigned. All values are read at that moment, so later changes to quality settings are
        /// not reflected in the report.
        /// </summary>
        static Info()
        {
            // Each AppendLine adds one "label:value" pair ending in a newline, and values are
            // turned into text with their default ToString. Enums show their member name and
            // booleans show True or False.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Device name:" + SystemInfo.deviceName);
            sb.AppendLine("Device type:"+SystemInfo.deviceType);
            sb.AppendLine("Device model:" + SystemInfo.deviceModel);
            sb.AppendLine("Device UID:" + SystemInfo.deviceUniqueIdentifier);
            // A DeviceId instance is created here only to read its MachineId into the report.
            DeviceId deviceId = new DeviceId();
            sb.AppendLine("Device Machine ID:" + deviceId.MachineId);
            sb.AppendLine("Processor type:" + SystemInfo.maxCubemapSize);
            sb.AppendLine("Processor type:" + SystemInfo.processorType);
            sb.AppendLine("Processor count:" + SystemInfo.processorCount);
            sb.AppendLine("Processor frequency:" + SystemInfo.processorFrequency);
            sb.AppendLine("System memory size:" + SystemInfo.systemMemorySize);

            
            // GetQualityLevel returns the index of the active entry in the project's quality
            // settings list, not its name. For example, 0 is the first configured level.
            sb.AppendLine("Quality level:" + QualitySettings.GetQualityLevel());
            sb.AppendLine("Graphics tier:" + Graphics.activeTier);
            
            sb.AppendLine("Graphics device vendor:" + SystemInfo.graphicsDeviceVendor);
            sb.AppendLine("Supports shadows:" +        SystemInfo.supportsShadows);
            sb.AppendLine("Supports 3D Texture:" + SystemInfo.supports3DTextures);

            
            sb.AppendLine("Supports instancing:" +     SystemInfo.supportsInstancing);
            sb.AppendLine("Supports image effects:" +  SystemInfo.supportsImageEffects);
            sb.AppendLine("Supports motion vector:" +  SystemInfo.supportsMotionVectors);
            sb.AppendLine("Supports compute shaders:" + SystemInfo.supportsComputeShaders);
            sb.AppendLine("Supports sparse textures:" + SystemInfo.supportsSparseTextures);
            sb.AppendLine("Supports mip streaming:" +   SystemInfo.supportsMipStreaming);
            sb.AppendLine("Supports 32bits index buffer:" + SystemInfo.supports32bitsIndexBuffer);
            
            // npotSupport is an enum rather than a boolean, so its member name is logged.
            sb.AppendLine("Supports npot textures:" + SystemInfo.npotSupport);
            sb.AppendLine("Supports 3D Render Textures:" +  SystemInfo.supports3DRenderTextures);
            sb.AppendLine("Supports cubemap array textures:" +  SystemInfo.supportsCubemapArrayTextures);
            sb.AppendLine("Supported render target count:" + SystemInfo.supportedRenderTargetCount);
            sb.AppendLine("Supports multisampled textures:" + SystemInfo.supportsMultisampledTextures);
            sb.AppendLine("Supports hw quad topology:" + SystemInfo.supportsHardwareQuadTopology);
            sb.AppendLine("Supports texture mirror wrap once:" + SystemInfo.supportsTextureWrapMirrorOnce);
            sb.AppendLine("Supports raw shadow depth sampling:" + SystemInfo.supportsRawShadowDepthSampling);

            sb.AppendLine("Supports separated render targets blend:" + SystemInfo.supportsSeparatedRenderTargetsBlend);
            sb.AppendLine("Supports multi sample auto resolve:" + SystemInfo.supportsMultisampleAutoResolve);
            // This line is fixed text and queries no value.
            sb.AppendLine("Unsupported identifier:n/a");
            
            
            // Both sizes are maximum texture dimensions in pixels, as reported by the current
            // graphics device.
            sb.AppendLine("Max texture size:" + SystemInfo.maxTextureSize);
            sb.AppendLine("Max cubemap size:" + SystemInfo.maxCubemapSize);
            
            sb.AppendLine("Operating system:" + SystemInfo.operatingSystem);
            
            sb.AppendLine("Quality settings:" + QualitySettings.GetQualityLevel());
            sb.AppendLine("Quality shadows:" + QualitySettings.shadows);
            sb.AppendLine("Quality AA:" + QualitySettings.antiAliasing);
            sb.AppendLine("Quality shadow cascades:" + QualitySettings.shadowCascades);
            sb.AppendLine("Quality shadow distance:" + QualitySettings.shadowDistance);
            sb.AppendLine("Quality shadow resolution:" + QualitySettings.shadowResolution);
            sb.AppendLine("Quality shadowmask mode:" + QualitySettings.shadowmaskMode);
            sb.AppendLine("Quality shadow distance:" + QualitySettings.shadowDistance);
            sb.AppendLine("Quality shadow projection:" + QualitySettings.shadowProjection);
            sb.AppendLine("Quality pixel light count:" + QualitySettings.pixelLightCount);
            sb.AppendLine("Quality active color space:" + QualitySettings.activeColorSpace);
            sb.AppendLine("Quality Desired Color space:" + QualitySettings.desiredColorSpace);
            sb.AppendLine("Quality RT Reflection Probes:" + QualitySettings.realtimeReflectionProbes);
            sb.AppendLine("Quality Anisotropic Filtering:" + QualitySettings.anisotropicFiltering);
            sb.AppendLine("Quality Max LoD:" + QualitySettings.maximumLODLevel);
            sb.AppendLine("Quality Master texture limit:" + QualitySettings.masterTextureLimit);

            // The whole report goes out as one Debug.Log entry, so all its lines stay together in
            // the console and player log.
            Debug.Log(sb.ToString());
        }
    }
}
