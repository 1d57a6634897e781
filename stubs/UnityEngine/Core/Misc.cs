// Stand-in for UnityEngine's Time, Debug, Application, Input, Resources, TextAsset, ScriptableObject and editor attributes (no Unity here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float smoothDeltaTime { get; internal set; }
        /// <summary>
        /// This is the same value as unscaledTime, so it stands still within a frame, unlike
        /// Unity's, which tracks real time.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
        internal static void Reset()
        {
            scale = 1f; time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = smoothDeltaTime = 0f;
            fixedDeltaTime = 0.02f; maximumDeltaTime = 0.3333333f; frameCount = 0;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static string Str(object o) { return o == null ? "Null" : o.ToString(); }
        public static void Log(object message) { EngineLoop.Write(Str(message)); }
        public static void LogWarning(object message) { EngineLoop.Write("[warning] " + Str(message)); }
        public static void LogError(object message) { EngineLoop.Write("[error] " + Str(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { EngineLoop.Write("[exception] " + exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28,
        Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        static string Dir(string p) { Directory.CreateDirectory(p); return p; }
        static string Root { get { return EngineLoop.RootFolder.Replace('\\', '/').TrimEnd('/'); } }
        /// <summary>
        /// Each read creates the folder if it is missing; Unity's properties only report the path.
        /// </summary>
        public static string dataPath { get { return Dir(Root + "/Game/Game_Data"); } }
        public static string streamingAssetsPath { get { return Dir(dataPath + "/StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// OpenURL only writes the address to the log, and Quit only sets a flag and logs. Unity
        /// opens the link and closes the player.
        /// </summary>
        public static void OpenURL(string url) { EngineLoop.Write("[OpenURL] " + url); }
        public static void Quit() { EngineLoop.QuitRequested = true; EngineLoop.Write("[quit] Application.Quit()"); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        /// <summary>
        /// This is always false for every key; Unity reports true on the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public sealed class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; objName = ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static void Clear() { assets.Clear(); }
        public static Object Load(string path)
        {
            Object o;
            return assets.TryGetValue(path, out o) && o ? o : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only the one-type constructor exists, so m_Type1 and m_Type2 stay null; Unity also
        /// offers two- and three-type forms.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
