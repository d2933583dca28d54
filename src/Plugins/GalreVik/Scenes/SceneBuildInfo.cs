using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace Plugins.GalreVik.Scenes
{
    /// <summary>
    ///     Static class for help methods regarding the scenes in build settings.
    /// </summary>
    public static class SceneBuildInfo
    {
        /// <summary>
        /// Only file names without folder or extension are kept. Scenes with the same file name in
        /// different folders collapse into one entry.
        /// </summary>
        public static HashSet<string> GetScenesInBuild()
        {
            HashSet<string> scenes = new HashSet<string>();
            int sceneCount = SceneManager.sceneCountInBuildSettings;

            // Build indices run from 0 to sceneCount - 1. With no scenes in the build settings,
            // the set is empty.
            for (int i = 0; i < sceneCount; ++i)
            {
                scenes.Add(Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i)));
            }

            return scenes;
        }
    }
}
