/*
 * Callback-based file dialog contract using SFB's ExtensionFilter. The open, save and folder calls
 * return the chosen path through a callback, and onAborted is the second callback. Overloads add a
 * start directory, several filters or multiselect. Only the multiselect open passes a string
 * array.
 */
using System;
using System.Collections.Generic;
using SFB;

namespace Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem
{
    public interface IFileBrowserSystem
    {
        void OpenFile(string title, ExtensionFilter extensionFilter, Action<string> onFileSelected, Action onAborted = null);
        void OpenFile(string title, string directory, ExtensionFilter extensionFilter, Action<string> onFileSelected, Action onAborted = null);

        void OpenFile(string title, string directory, IEnumerable<ExtensionFilter> extensions, bool multiselect,
            Action<string[]> onFileSelected, Action onAborted = null);
        void SaveFile(string title, string defaultName, ExtensionFilter extensionFilter, Action<string> onFileSelected, Action onAborted = null);
        void SaveFile(string title, string directory, string defaultName, ExtensionFilter extensionFilter, Action<string> onFileSelected,
            Action onAborted = null);

        void SaveFile(string title, string directory, string defaultName, IEnumerable<ExtensionFilter> extensionsFilter,
            Action<string> onFileSelected, Action onAborted = null);

        /// <summary>
        /// Unlike the file calls, onAborted has no default here, so callers must pass it
        /// explicitly.
        /// </summary>
        void OpenFolder(string title, string directory, Action<string> onSelected, Action onAborted);
    }
}
