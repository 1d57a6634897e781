// Stand-in for UnityEngine.SceneManagement (no Unity here): scenes are built by code the host registers with EngineLoop.RegisterScene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public int handle, buildIndex;
        public string name;
        public bool loaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneData Data { get { return EngineLoop.SceneByHandle(m_Handle); } }

        public int handle { get { return m_Handle; } }
        public string name { get { var d = Data; return d == null ? null : d.name; } }
        public string path { get { var d = Data; return d == null ? "" : "Assets/Scenes/" + d.name + ".unity"; } }
        public int buildIndex { get { var d = Data; return d == null ? -1 : d.buildIndex; } }
        public bool isLoaded { get { var d = Data; return d != null && d.loaded; } }
        public int rootCount { get { var d = Data; return d == null ? 0 : EngineLoop.SceneRoots(d).Count; } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects() { var d = Data; return d == null ? new GameObject[0] : EngineLoop.SceneRoots(d).ToArray(); }
        public void GetRootGameObjects(List<GameObject> roots) { roots.Clear(); roots.AddRange(GetRootGameObjects()); }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
        public override int GetHashCode() { return m_Handle; }
        public override string ToString() { return name ?? "(invalid scene)"; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void RaiseActiveChanged(Scene a, Scene b) { activeSceneChanged?.Invoke(a, b); }

        public static int sceneCount { get { return EngineLoop.scenes.Count; } }
        public static int sceneCountInBuildSettings { get { int n = 0; while (EngineLoop.TryGetEntry(null, n, out _, out _)) n++; return n; } }

        public static Scene GetActiveScene() { return new Scene(EngineLoop.activeScene.handle); }
        public static bool SetActiveScene(Scene scene)
        {
            var d = EngineLoop.SceneByHandle(scene.handle);
            if (d == null || !d.loaded || d == EngineLoop.ddolScene) return false;
            var prev = EngineLoop.activeScene;
            if (prev == d) return true;
            EngineLoop.activeScene = d;
            try { RaiseActiveChanged(new Scene(prev.handle), scene); } catch (Exception e) { Debug.LogException(e); }
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(EngineLoop.scenes[index].handle); }
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in EngineLoop.scenes) if (s.name == name) return new Scene(s.handle);
            return default(Scene);
        }
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var s in EngineLoop.scenes) if (s.buildIndex == buildIndex) return new Scene(s.handle);
            return default(Scene);
        }

        public static void LoadScene(string sceneName) { EngineLoop.RequestLoad(sceneName, -1, LoadSceneMode.Single, false); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.RequestLoad(sceneName, -1, mode, false); }
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestLoad(null, sceneBuildIndex, LoadSceneMode.Single, false); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { EngineLoop.RequestLoad(null, sceneBuildIndex, mode, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.RequestLoad(sceneName, -1, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.RequestLoad(sceneName, -1, mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineLoop.RequestLoad(null, sceneBuildIndex, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return EngineLoop.RequestLoad(null, sceneBuildIndex, mode, true); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = EngineLoop.SceneByHandle(scene.handle);
            if (d == null || !d.loaded || d == EngineLoop.ddolScene) return null;
            var op = new AsyncOperation();
            EngineLoop.UnloadScene(d, op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
    }
}
