// Stand-in for the Universal File Association plug-in (ImaginationOverflow): the operating system's "open with"
// of a project file. The player passes a file given on its command line; FileActivated reports it to the listeners.
using System;
using System.IO;

namespace ImaginationOverflow.UniversalFileAssociation.Data
{
	public class FileInformation
	{
		public string Path { get; set; }
		public Stream Stream { get; set; }
	}
}

namespace ImaginationOverflow.UniversalFileAssociation
{
	using ImaginationOverflow.UniversalFileAssociation.Data;

	public class FileAssociationManager
	{
		public static FileAssociationManager Instance { get; } = new FileAssociationManager();

		FileInformation pending;
		Action<FileInformation> fileActivated;

		// A listener that subscribes after the file was opened still gets it, as the plug-in keeps the launch file.
		public event Action<FileInformation> FileActivated
		{
			add
			{
				fileActivated += value;
				if (pending != null)
					value(pending);
			}
			remove => fileActivated -= value;
		}

		public void Activate(string path)
		{
			pending = new FileInformation { Path = path, Stream = File.Exists(path) ? File.OpenRead(path) : null };
			fileActivated?.Invoke(pending);
		}
	}
}
