/*
 * A persistent singleton keeps a list of SceneInformations records, each naming a scene by name
 * or, until that is known, by build index. LoadScene and PrepareSceneOnce find or add a record,
 * and SetActive on a record starts SceneManager.LoadScene and marks it loading.
 * OnActiveSceneChanged, subscribed in Awake, then clears that flag and fills in the name, index
 * and Scene of the record matching the new active scene. It also empties the Scene of every other
 * record and drops the ones flagged destroyAfterFirstDesactivation, so WaitForActive can yield
 * until the load has landed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Jalvafen.Utils;

namespace Jalvafen.Contrepoids
{
    // Keeps one SceneInformations per scene the game prepares or opens, over SceneManager (one scene at a time).
    public class SceneLoader : MonoBehaviour
    {
        public class SceneInformations
        {
            public string name;
            /// <summary>
            /// Null until the scene has been active; set back to null as soon as another scene
            /// becomes active.
            /// </summary>
            public Scene? scene;
            /// <summary>
            /// The record leaves the list the first time another scene replaces this one, and only
            /// once this one has actually been active.
            /// </summary>
            public bool destroyAfterFirstDesactivation;

            /// <summary>
            /// -1 means the index is not known yet; records made by PrepareSceneOnce keep it until
            /// their scene has been active once.
            /// </summary>
            internal int buildIndex = -1;
            internal bool loading;

            /// <summary>
            /// Stays false while loading is set, even if the active scene already matches, until
            /// OnActiveSceneChanged clears the flag.
            /// </summary>
            public bool IsActive { get { return !loading && Matches(SceneManager.GetActiveScene()); } }

            // Opens the scene (it replaces the active one).
            public void SetActive()
            {
                // Asking for the scene that is already active does not reload it.
                if (IsActive)
                    return;
                loading = true;
                // The name wins when known; records from LoadScene(int) have no name until their
                // scene has been active.
                if (name != null)
                    SceneManager.LoadScene(name);
                else
                    SceneManager.LoadScene(buildIndex);
            }

            public IEnumerator WaitForActive()
            {
                // Checks once per frame and ends only when a matching scene is the active one and
                // no longer loading.
                while (!IsActive)
                    yield return null;
            }

            internal bool Matches(Scene other)
            {
                // A record with a name matches any scene of that name whatever its index.
                return name != null ? other.name == name : other.buildIndex == buildIndex;
            }
        }

        static SceneLoader instance;
        public static SceneLoader Instance { get { return GlobalUtils.GlobalManager(ref instance); } }

        readonly List<SceneInformations> infos = new List<SceneInformations>();

        void Awake()
        {
            // Only the extra component is destroyed, not its GameObject, and the first loader
            // stays the instance.
            if (instance != null && instance != this)
            {
                Destroy(this);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            // SceneManager.activeSceneChanged is static, so OnDestroy must remove this handler or
            // it would go on calling a destroyed loader.
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        void OnDestroy()
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        }

        // The informations of the active scene (made on the spot if the scene was opened without the loader).
        public IEnumerable<SceneInformations> GetInfosActive()
        {
            Scene active = SceneManager.GetActiveScene();
            // Being an iterator, nothing here runs until the result is enumerated; it then gives
            // at most one record, and none while that record is still loading.
            SceneInformations info = infos.Find(i => i.Matches(active));
            if (info == null)
            {
                info = new SceneInformations { name = active.name, buildIndex = active.buildIndex, scene = active };
                infos.Add(info);
            }
            if (info.IsActive)
                yield return info;
        }

        public static SceneInformations LoadScene(int buildIndex)
        {
            // Matched by index only, so for a scene prepared by name that has never been active
            // (index still -1), this adds a second record.
            SceneInformations info = Instance.infos.Find(i => i.buildIndex == buildIndex);
            if (info == null)
            {
                info = new SceneInformations { buildIndex = buildIndex };
                Instance.infos.Add(info);
            }
            info.SetActive();
            return info;
        }

        // Returns the informations of the named scene, made once; SetActive opens it.
        public static SceneInformations PrepareSceneOnce(string sceneName)
        {
            // Only finds or makes the record; nothing is loaded until SetActive is called.
            SceneInformations info = Instance.infos.Find(i => i.name == sceneName);
            if (info == null)
            {
                info = new SceneInformations { name = sceneName };
                Instance.infos.Add(info);
            }
            return info;
        }

        void OnActiveSceneChanged(Scene previous, Scene next)
        {
            // Walks backward so that RemoveAt does not skip the entry after a removed one.
            for (int i = infos.Count - 1; i >= 0; i--)
            {
                SceneInformations info = infos[i];
                if (info.Matches(next))
                {
                    info.loading = false;
                    info.name = next.name;
                    info.buildIndex = next.buildIndex;
                    info.scene = next;
                }
                else if (info.scene.HasValue)
                {
                    info.scene = null;
                    if (info.destroyAfterFirstDesactivation)
                        infos.RemoveAt(i);
                }
            }
        }
    }
}
