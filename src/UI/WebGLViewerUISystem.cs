using Systems.Persistence;
using UnityEngine;
using Zenject;

namespace UI
{
    /// <summary>
    /// The viewer's start screen: its loading screen shows while a project loads from a link, and a project file that
    /// the operating system handed to the program ("open with") is opened once the program runs.
    /// </summary>
    public class WebGLViewerUISystem : MonoBehaviour
    {
        public GameObject loadingScreen;

        [HideInInspector]
        public string FileAssociationPath;

        private ProjectSystem projectSystem;

        [Inject]
        private void Inject(ProjectSystem projectSys)
        {
            projectSystem = projectSys;
        }

        private void Update()
        {
            if (string.IsNullOrEmpty(FileAssociationPath))
            {
                return;
            }

            var path = FileAssociationPath;
            FileAssociationPath = null;
            projectSystem.LoadProjectFile(path, true, true);
        }
    }
}
