using UnityEngine;

namespace Jalvafen.Utils
{
    public static class GlobalUtils
    {
        // Returns the live manager held in instance, else the one in the scenes, else a new one that survives scene changes.
        public static T GlobalManager<T>(ref T instance) where T : MonoBehaviour
        {
            if (instance != null)
                return instance;

            instance = Object.FindObjectOfType<T>();
            if (instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}
