// Stand-in for UnityToolbag's StandardPaths (no Unity here): real folders under EngineLoop.RootFolder, created on use.
using System.IO;
using UnityEngine;

namespace UnityToolbag
{
    public static class StandardPaths
    {
        static string Dir(params string[] parts)
        {
            var p = EngineLoop.RootFolder;
            foreach (var s in parts) p = Path.Combine(p, s);
            Directory.CreateDirectory(p);
            return p;
        }

        public static string configDirectory { get { return Dir("config"); } }
        public static string saveDataDirectory { get { return Dir("saves"); } }

        // The older per-platform location (TaMereManager migrates files from it).
        public static class Windows
        {
            public static string GetPath() { return Dir("old"); }
            public static string GetPath(string subFolder) { return Dir("old", subFolder); }
        }
    }
}
