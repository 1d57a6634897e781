namespace Jalvafen.Contrepoids
{
    // State of the init scene (build index 0), which sets up the persistent managers and then moves on.
    public static class SceneActivator
    {
        // The scene the init scene should open once it is done; cleared when a save is loaded from elsewhere.
        public static string SceneToLoadAfterInit = string.Empty;

        // The init scene has run once its LoadingManager (kept across scenes) exists.
        public static bool InitDone { get { return LoadingManager.Instance != null; } }
    }
}
