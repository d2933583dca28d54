using System;
using System.Collections;
using System.IO;
using UI.Loader;
using UnityEngine;

namespace Web
{
    /// <summary>
    /// The bridge to the web page the viewer runs in: it takes the room and project the page chose and loads them,
    /// and hands a saved project back to the page as a download.
    /// </summary>
    public class Browser : MonoBehaviour
    {
        public string DefaultProjectPath => Path.Combine(Application.persistentDataPath, "projects", "default.alvavo");

        public void SetSceneID(string sceneID)
        {
        }

        public IEnumerator LoadProjectBP(BPSceneData sceneData, string projectURI, string webToken)
        {
            var loading = FindObjectOfType<LoadMainInterfaceUISystem>().LoadProjectFromURL(projectURI, webToken, true).AsTask();
            while (!loading.IsCompleted)
            {
                yield return null;
            }
        }

        public IEnumerator LoadBoxRoomBP(BPSceneData sceneData, string projectURI, string webToken)
        {
            return LoadProjectBP(sceneData, projectURI, webToken);
        }

        public static void PromptDownload(string base64)
        {
            var path = Path.Combine(Application.persistentDataPath, "downloads", "project.alvavo");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Convert.FromBase64String(base64));
            Debug.Log("Download ready: " + path);
        }
    }
}
