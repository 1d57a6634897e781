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
        public string name { get { var d = Data; return d == null ? null : d.name; } }
        public int buildIndex { get { var d = Data; return d == null ? -1 : d.buildIndex; } }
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

        /// <summary>
        /// ClearEvents drops every subscriber of all three events at once. Unity's SceneManager has
        /// no such call, so in Unity handlers stay until they unsubscribe themselves.
        /// </summary>
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }
        internal static void RaiseActiveChanged(Scene a, Scene b) { activeSceneChanged?.Invoke(a, b); }

        public static Scene GetActiveScene() { return new Scene(EngineLoop.activeScene.handle); }

        public static void LoadScene(string sceneName) { EngineLoop.RequestLoad(sceneName, -1, LoadSceneMode.Single, false); }
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestLoad(null, sceneBuildIndex, LoadSceneMode.Single, false); }
    }
}
