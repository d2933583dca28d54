using JetBrains.Annotations;

namespace Plugins.Spaghetti.GalreVik.Util.FileSystem
{
    /// <summary>
    /// The path methods below are annotated "null =&gt; halt". Passing null is treated as not
    /// returning normally, so callers must pass non-null paths.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Unlike GetAbsolutePath and ToLocalPath, these three getters carry no [NotNull]
        /// annotation on their results.
        /// </summary>
        public string GetDefaultWriteableDirectory();
        
        public string GetCurrentWorkingDirectory();
        
        public string GetPersonalDirectory();

        /// <summary>
        /// Given a path something like "assets folder/radius dome/prefab.vrm", will returns the full file path like "/Untie/assets folder/radius dome/prefab.vrm"
        /// </summary>
        /// <param name="path"> Relative path</param>
        /// <returns> The absolute path to a file based on the partial path </returns>
        [NotNull]
        [ContractAnnotation("null => halt")]
        string GetAbsolutePath([NotNull] string? path);
        
        /// <summary>
        /// Given a path something like "C:\\Users\\...\\GalreVik\\Projects\\test\\Asset\\model.vrm",  relative to a database path "C:\\Users\\...\\GalreVik\\Projects\\test" ,will return the relative path "assets\\model.vrm"
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [NotNull]
        [ContractAnnotation("null => halt")]
        string ToLocalPath([NotNull] string? path);

        /// <summary>
        /// Checks if the directory at "path" exists. If it does not, tries to create it.
        /// </summary>
        [ContractAnnotation("null => halt")]
        bool TryEnsureDirectoryExistsAndHasWriteAccess([NotNull] string? path);

        /// <summary>
        /// Performs a dummy file operation in the given directory. Returns true if no exception was raised.
        /// </summary>
        [ContractAnnotation("null => halt")]
        bool UserHasWriteAccess(string? path);
    }
}
