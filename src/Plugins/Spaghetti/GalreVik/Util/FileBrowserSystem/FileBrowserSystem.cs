using System;
using System.Collections.Generic;
using System.Linq;
using SFB;

namespace Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem
{
    /// <summary>
    /// The open, save and folder dialogs of the desktop program: each answers with the chosen path,
    /// or calls onAborted when the user cancels.
    /// </summary>
    public class FileBrowserSystem : IFileBrowserSystem
    {
        public void OpenFile(string title, ExtensionFilter extensionFilter, Action<string> onFileSelected, Action onAborted = null)
        {
            OpenFile(title, "", extensionFilter, onFileSelected, onAborted);
        }

        public void OpenFile(string title, string directory, ExtensionFilter extensionFilter, Action<string> onFileSelected, Action onAborted = null)
        {
            OpenFile(title, directory, new[] { extensionFilter }, false, paths => onFileSelected(paths[0]), onAborted);
        }

        public void OpenFile(string title, string directory, IEnumerable<ExtensionFilter> extensions, bool multiselect,
            Action<string[]> onFileSelected, Action onAborted = null)
        {
            var paths = StandaloneFileBrowser.OpenFilePanel(title, directory, extensions.ToArray(), multiselect);
            Answer(paths.Length > 0 && !string.IsNullOrEmpty(paths[0]), () => onFileSelected(paths), onAborted);
        }

        public void SaveFile(string title, string defaultName, ExtensionFilter extensionFilter, Action<string> onFileSelected, Action onAborted = null)
        {
            SaveFile(title, "", defaultName, extensionFilter, onFileSelected, onAborted);
        }

        public void SaveFile(string title, string directory, string defaultName, ExtensionFilter extensionFilter, Action<string> onFileSelected,
            Action onAborted = null)
        {
            SaveFile(title, directory, defaultName, new[] { extensionFilter }, onFileSelected, onAborted);
        }

        public void SaveFile(string title, string directory, string defaultName, IEnumerable<ExtensionFilter> extensionsFilter,
            Action<string> onFileSelected, Action onAborted = null)
        {
            var path = StandaloneFileBrowser.SaveFilePanel(title, directory, defaultName, extensionsFilter.ToArray());
            Answer(!string.IsNullOrEmpty(path), () => onFileSelected(path), onAborted);
        }

        public void OpenFolder(string title, string directory, Action<string> onSelected, Action onAborted)
        {
            var paths = StandaloneFileBrowser.OpenFolderPanel(title, directory, false);
            Answer(paths.Length > 0 && !string.IsNullOrEmpty(paths[0]), () => onSelected(paths[0]), onAborted);
        }

        private static void Answer(bool chosen, Action onChosen, Action onAborted)
        {
            if (chosen)
            {
                onChosen();
            }
            else
            {
                onAborted?.Invoke();
            }
        }
    }
}
