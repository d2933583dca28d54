namespace Plugins.GalreVik.Scenes.Signals {
    /// <summary>
    /// The Unload Scene Signal is fired whenever a new Scene is about to be loaded.
    /// </summary>
    public class UnloadSceneSignal {
        /// <summary>
        /// The scene that will be unloaded.
        /// </summary>
        public readonly IRoomScene Scene;

        /// <summary>
        /// The scene is stored as given; null is not checked.
        /// </summary>
        public UnloadSceneSignal(IRoomScene scene) {
            Scene = scene;
        }
    }
}
