// Stand-in for the UnityStandaloneFileBrowser plug-in (SFB): a file dialog gives the path that the player
// (its `file` command) or a test queued with Answer; with none queued the dialog is cancelled.
using System.Collections.Generic;

namespace SFB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;

		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}

	public static class StandaloneFileBrowser
	{
		static readonly Queue<string> answers = new Queue<string>();

		// The answer of the next file dialog.
		public static void Answer(string path) => answers.Enqueue(path);

		static string Next() => answers.Count > 0 ? answers.Dequeue() : null;

		public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
		{
			var path = Next();
			return path == null ? new string[0] : new[] { path };
		}

		public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) =>
			OpenFilePanel(title, directory, new[] { new ExtensionFilter("", extension) }, multiselect);

		public static string[] OpenFolderPanel(string title, string directory, bool multiselect) => OpenFilePanel(title, directory, new ExtensionFilter[0], multiselect);

		public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions) => Next() ?? "";

		public static string SaveFilePanel(string title, string directory, string defaultName, string extension) => Next() ?? "";
	}
}
