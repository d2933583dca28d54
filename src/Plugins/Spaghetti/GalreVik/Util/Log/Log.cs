namespace Plugins.Spaghetti.GalreVik.Util.Log
{
    /// <summary>Debug output of the library's classes, written to the engine's log.</summary>
    public static class Log
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
