/*
 * Makes every scene in code and registers it with the engine loop under its build index.
 * RegisterAll gives each name in BuildOrder its position as index, along with a closure that calls
 * Build with that name. Build dispatches to the matching builder. A builder sets built to true
 * once it has made the scene. If no builder set it, Build falls back to a bare rig and a log line.
 * The object, prefab, label and data-file helpers here are what all the builders use to make their
 * objects.
 */
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    // What Unity's scene files would hold, made in code: objects, components, field values, prefabs.
    public static partial class Scenes
    {
        /// <summary>
        /// A name's position here is its build index: Boot is 0, prison1 is 8 and _EndGame is 14.
        /// Inserting or reordering a name shifts the index of every later scene.
        /// </summary>
        public static readonly string[] BuildOrder =
        {
            "Boot", "_MainMenu", "_FirstMenu", "StandingChoiceMenu", "CalibrationMenu", "_Option", "_TutorialSelection",
            "SandboxSelection", "prison1", "prison2", "prison3", "prison4", "PrisonScore", "SandboxScore", "_EndGame",
        };

        static bool registered;

        public static void RegisterAll()
        {
            // The static flag makes repeated calls harmless; without it every scene would be
            // registered a second time under the same index.
            if (registered) return;
            registered = true;
            for (int i = 0; i < BuildOrder.Length; i++)
            {
                string name = BuildOrder[i];
                // Each closure captures its own iteration's name, so index 8 always builds
                // "prison1".
                EngineLoop.RegisterScene(i, name, () => Build(name));
            }
        }

        static void Build(string name)
        {
            // Calls to partial methods with no implementing part are removed by the compiler, so
            // such a scene leaves built false.
            bool built = false;
            switch (name)
            {
                case "Boot": BuildBoot(); built = true; break;
                case "StandingChoiceMenu": BuildStandingChoice(); built = true; break;
                case "_MainMenu": BuildMainMenu(ref built); break;
                case "_FirstMenu": BuildFirstMenu(ref built); break;
                case "_Option": BuildOption(ref built); break;
                case "CalibrationMenu": BuildCalibration(ref built); break;
                case "_TutorialSelection": BuildTutorialSelection(ref built); break;
                case "SandboxSelection": BuildSandboxSelection(ref built); break;
                case "PrisonScore": BuildPrisonScore(ref built); break;
                case "SandboxScore": BuildSandboxScore(ref built); break;
                case "_EndGame": BuildEndGame(ref built); break;
                // Any name not listed is read as "prison" plus a number: "prison3" gives
                // Substring(6) = "3" and BuildPrison(3). A name of another form makes int.Parse
                // throw.
                default: BuildPrison(int.Parse(name.Substring("prison".Length)), ref built); break;
            }
            // The fallback still gives the scene a working player rig, so an empty scene can be
            // entered.
            if (!built) { Rig(Vector3.zero); Debug.Log("[host] scene " + name + " has no content yet"); }
        }

        // Each scene's builder lives in its own file and sets `built`; a scene without one gets only the rig.
        static partial void BuildMainMenu(ref bool built);
        static partial void BuildFirstMenu(ref bool built);
        static partial void BuildOption(ref bool built);
        static partial void BuildCalibration(ref bool built);
        static partial void BuildTutorialSelection(ref bool built);
        static partial void BuildSandboxSelection(ref bool built);
        static partial void BuildPrisonScore(ref bool built);
        static partial void BuildSandboxScore(ref bool built);
        static partial void BuildEndGame(ref bool built);
        static partial void BuildPrison(int number, ref bool built);

        public static GameObject Obj(string name, Transform parent = null, string tag = null)
        {
            var go = new GameObject(name);
            // SetParent with worldPositionStays false keeps the new object's local transform at
            // identity under its parent.
            if (parent != null) go.transform.SetParent(parent, false);
            if (tag != null) go.tag = tag;
            return go;
        }

        public static GameObject Obj(string name, Vector3 localPosition, Transform parent = null, string tag = null)
        {
            var go = Obj(name, parent, tag);
            // The position is set after parenting, so it is local to the parent, or world space
            // when there is none.
            go.transform.localPosition = localPosition;
            return go;
        }

        // A prefab: an inert template that Instantiate turns into live objects.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            // The object goes to EngineLoop.MakeAsset before any component is added, so every
            // component the caller adds lands on the prefab itself.
            EngineLoop.MakeAsset(go);
            return go;
        }

        public static TMPro.TextMeshProUGUI Label(string name, Transform parent, string text = "")
        {
            // Each label is its own child object, so one parent can hold several labels
            // distinguished by name.
            var t = Obj(name, parent).AddComponent<TMPro.TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");

        public static TextAsset Data(string relativePath)
        {
            // The whole file is read when the scene is built, and a missing file throws. The asset
            // name drops folder and extension: "tables/Jobs0.txt" becomes "Jobs0".
            var asset = new TextAsset(File.ReadAllText(Path.Combine(DataFolder, relativePath)));
            asset.name = Path.GetFileNameWithoutExtension(relativePath);
            return asset;
        }
    }
}
