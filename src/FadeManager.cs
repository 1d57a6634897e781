/*
 * Keeps one component instance across scenes; any later duplicate removes its own component in
 * Awake. StartFade creates or retargets a fade by id. Update moves each value toward its target at
 * a constant speed, and removes fades that have returned to fully clear. On a scene change, only
 * fades flagged clearOnSceneChange are dropped. KeepOnlyFade removes all fades except the one
 * named.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Jalvafen.Utils;

// Named screen fades. Each id holds a visibility from 0 (faded out) to 1 (clear) that moves toward its target
// over the given duration. Fades started with clearOnSceneChange are dropped when the active scene changes;
// the others (scene change, detection) carry over.
public class FadeManager : MonoBehaviour
{
    class Fade
    {
        public float value = 1f;
        public float target = 1f;
        public float speed;
        public bool clearOnSceneChange;
    }

    static FadeManager instance;
    public static FadeManager Instance { get { return GlobalUtils.GlobalManager(ref instance); } }

    readonly Dictionary<string, Fade> fades = new Dictionary<string, Fade>();

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // Only this component is destroyed, not its GameObject.
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    public void StartFade(float target, float duration, string fadeId, bool clearOnSceneChange = true)
    {
        Fade fade;
        // Reusing an id keeps its current value, so the new fade starts from wherever the old one
        // stopped.
        if (!fades.TryGetValue(fadeId, out fade))
        {
            fade = new Fade();
            fades[fadeId] = fade;
        }
        fade.target = Mathf.Clamp(target, 0f, 1f);
        fade.clearOnSceneChange = clearOnSceneChange;
        if (duration <= 0f)
        {
            fade.value = fade.target;
            fade.speed = 0f;
        }
        else
        {
            // Speed comes from the remaining distance: value 1, target 0, duration 2 gives 0.5 per
            // second.
            fade.speed = Mathf.Abs(fade.target - fade.value) / duration;
        }
        Debug.Log("[fade] " + fadeId + " -> " + fade.target);
    }

    public void KeepOnlyFade(string fadeId)
    {
        // Keys are collected first, because removing from a Dictionary while enumerating it
        // throws.
        List<string> others = new List<string>();
        foreach (string id in fades.Keys)
        {
            if (id != fadeId)
                others.Add(id);
        }
        foreach (string id in others)
            fades.Remove(id);
    }

    void Update()
    {
        List<string> done = new List<string>();
        foreach (KeyValuePair<string, Fade> pair in fades)
        {
            Fade fade = pair.Value;
            if (fade.value == fade.target)
                continue;
            float step = fade.speed * Time.deltaTime;
            // Snapping once within one step keeps the value from overshooting the target.
            if (Mathf.Abs(fade.target - fade.value) <= step)
                fade.value = fade.target;
            else
                fade.value += fade.target > fade.value ? step : -step;
            // Only fades that are back at 1 are removed; a fade held at 0 stays.
            if (fade.value >= 1f && fade.target >= 1f)
                done.Add(pair.Key);
        }
        // A fade back to clear has no more effect.
        foreach (string id in done)
            fades.Remove(id);
    }

    void OnActiveSceneChanged(Scene previous, Scene next)
    {
        List<string> dropped = new List<string>();
        foreach (KeyValuePair<string, Fade> pair in fades)
        {
            if (pair.Value.clearOnSceneChange)
                dropped.Add(pair.Key);
        }
        foreach (string id in dropped)
            fades.Remove(id);
    }
}
