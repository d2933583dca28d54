/*
 * Finds a directory the app can write to and builds paths under it. GetDefaultWriteableDirectory
 * tries three candidates in turn: the location stored in the settings provider, then
 * GetPersonalDirectory, then GetCurrentWorkingDirectory. Each candidate passes through
 * TryEnsureDirectoryExistsAndHasWriteAccess, which creates the folder if needed and proves write
 * access with UserHasWriteAccess. Failures are logged to the Unity console rather than thrown, so
 * callers see false or null. ToLocalPath maps a file name into a textures folder under the
 * personal directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Kamgam.SettingsGenerator;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.Util.FileSystem
{
	/// <summary>
	/// Holds no state, so every call reads the settings, environment and Unity application
	/// properties afresh.
	/// </summary>
	[UsedImplicitly]
	public class FileSystem : IFileSystem
	{
		public string GetDefaultWriteableDirectory()
		{
			// When no SettingsInitializer instance exists, the null-conditional gives null, and a
			// non-string value makes the cast give null. In both cases the check below rejects it
			// and the personal directory is tried next.
			var path = SettingsInitializer.Instance?.Provider.Settings.GetValue("defaultLocation") as string;
			if (TryEnsureDirectoryExistsAndHasWriteAccess(path))
			{
				return path;
			}

			Debug.LogError("Unable to write to settings directory "+path+". Try to fall back to personal directory.");
			// fall back to personal directory
			path = GetPersonalDirectory();
			
			if (TryEnsureDirectoryExistsAndHasWriteAccess(path))
			{
				return path;
			}

			Debug.LogError("Unable to write to personal directory "+path+". Try to fall back to current working directory.");
			// fall back to current working directory
			path = GetCurrentWorkingDirectory();
			if (TryEnsureDirectoryExistsAndHasWriteAccess(path))
			{
				return path;
			}

			Debug.LogError("Unable to write to current working directory "+path+". No further fallback available");
			// Null means all three candidates failed, and each failure has already been logged, so
			// callers must handle null themselves.
			return null;
		}

		public string GetCurrentWorkingDirectory()
		{
			
			// The parent of Application.dataPath is taken as the working directory. In the editor
			// dataPath is the project's Assets folder, so the project root is returned.
			var directory = new DirectoryInfo(UnityEngine.Application.dataPath);
			directory = directory.Parent;
			if (directory != null && directory.Exists)
			{
				return directory.FullName;
			}

			// persistentDataPath is returned without any check here; the caller's write test
			// decides whether it is usable.
			directory = new DirectoryInfo(UnityEngine.Application.persistentDataPath);
			Debug.LogError(string.Format("Unable to locate current working directory. Fall back to persistent data path {0}", directory));
			return directory.FullName;
		}

		public string GetPersonalDirectory()
		{
			var personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Strips every character outside A–Z and a–z, so a company name like "My Studio 2"
			// becomes "mystudio" after lowercasing.
			var nonAlphabet = new Regex("[^a-zA-Z]");
			var companyName = nonAlphabet.Replace(UnityEngine.Application.companyName,"").ToLower().Trim();
			// Tries the most specific folder first: app data/company/product, then app
			// data/company, then app data itself. A name that strips to empty skips its level.
			if (!string.IsNullOrEmpty(companyName))
			{
				var companyDirectory =  System.IO.Path.Combine(personalFolder,companyName);
				var appName = nonAlphabet.Replace(UnityEngine.Application.productName,"").ToLower().Trim();
				if (!string.IsNullOrEmpty(appName))
				{
					var appShortDirectory = System.IO.Path.Combine(companyDirectory, appName);
					if (TryEnsureDirectoryExistsAndHasWriteAccess(appShortDirectory))
					{
						return appShortDirectory;
					}
					
				}
				if (TryEnsureDirectoryExistsAndHasWriteAccess(companyDirectory))
				{
					return companyDirectory;
				}
			}
			if (TryEnsureDirectoryExistsAndHasWriteAccess(personalFolder))
			{
				return personalFolder;
			}
			return null;
		}

		public string GetAbsolutePath(string path)
		{
			// Only swaps both slash kinds for the platform separator and resolves nothing against
			// a base. For example, "a\b/c" becomes "a/b/c" on macOS or Linux, and a relative path
			// stays relative.
			path = path.Replace('/', System.IO.Path.DirectorySeparatorChar);
			path = path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
			return path;
		}

		public bool TryEnsureDirectoryExistsAndHasWriteAccess(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				Debug.LogError("Unable to create directory: null");
				return false;
			}

			// An existing folder that passes the write test returns at once. One that fails still
			// falls through to CreateDirectory, which does nothing for an existing folder, and is
			// tested a second time.
			if (System.IO.Directory.Exists(path))
			{

				if (UserHasWriteAccess(path))
					return true;
			}

			// The catch order is required by C#, because PathTooLongException and
			// DirectoryNotFoundException derive from IOException, and ArgumentNullException
			// derives from ArgumentException, so the derived types must come first.
			try
			{
				System.IO.Directory.CreateDirectory(path);

				if (System.IO.Directory.Exists(path) && UserHasWriteAccess(path))
					return true;
			}
			catch (System.IO.PathTooLongException e)
			{
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (ArgumentNullException e)
			{
				//path is null
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (ArgumentException e)
			{
				//arg null or weird
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (System.IO.DirectoryNotFoundException e)
			{
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (NotSupportedException e)
			{
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (UnauthorizedAccessException e)
			{
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (System.IO.IOException e)
			{
				Debug.LogError("Unable to create directory " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			
			return false;
		}

		public bool UserHasWriteAccess(string path)
		{
			try
			{
				// Creates the folder itself when it is absent, so this method also works when
				// called directly with a path that doesn't exist yet.
				if (!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
					
					
				var permissionTestFilename = System.IO.Path.GetRandomFileName();
				var combined = System.IO.Path.Combine(path, permissionTestFilename);
				if (System.IO.File.Exists(combined))
				{
					System.IO.File.Delete(combined);
				}
				// Writing and then deleting an empty, randomly named file proves both create and
				// delete rights. The listed exceptions turn into false, and any other exception
				// type propagates.
				System.IO.File.WriteAllBytes(combined, new byte[0]);
				System.IO.File.Delete(combined);
			}
			catch (System.IO.PathTooLongException e)
			{
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (ArgumentNullException e)
			{
				//path is null
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (ArgumentException e)
			{
				//arg null or weird
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (System.IO.DirectoryNotFoundException e)
			{
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (NotSupportedException e)
			{
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (UnauthorizedAccessException e)
			{
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			catch (System.IO.IOException e)
			{
				Debug.LogError("Unable to test permission to " + path + " because of " + e.Message + "\r\n" + e.StackTrace);
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Keeps only the file name of path, so a path ending in "wood.png" becomes a
		/// "textures\wood.png" path under the personal directory, with one fixed substring
		/// replaced. The folder is joined with a literal backslash and is neither created nor
		/// checked here.
		/// </summary>
		public string ToLocalPath([NotNull] string path)
		{
			if(path == null)
			{
				UnityEngine.Debug.LogWarning("Given texture paths were wrong.");
				return "";
			}
				
			string textureName = System.IO.Path.GetFileName(path);
			string textureDirectoryPath = System.IO.Path.Combine(GetPersonalDirectory().Replace("alvavo", "box") + "\\textures", textureName);
			return textureDirectoryPath;
		}
		
		/// <summary>
		/// Compiled in only when DEBUG_FILESYSTEM is defined; otherwise every call to Log,
		/// including its argument, is removed.
		/// </summary>
		[Conditional("DEBUG_FILESYSTEM")]
        private static void Log(string msg)
        {
#pragma warning disable 0162
            Debug.Log(string.Format("#{0}#{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, msg));
#pragma warning restore 0162
        }
	}
}
