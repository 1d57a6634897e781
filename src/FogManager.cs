/*
 * Offers a static switch for fog. Setting it updates the global render setting and every Fog under
 * the Player-tagged object, first giving FogLIV to those sharing a GameObject with
 * MixedRealityRender.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Kino;
using LIV.SDK.Unity;

public class FogManager : MonoBehaviour
{
    static FogManager Instance;
    GameObject player;

    /// <summary>
    /// The getter always reads RenderSettings.fog, while the setter is ignored until an instance
    /// exists.
    /// </summary>
    public static bool Fog { get { return RenderSettings.fog; } set { if (Instance != null) Instance.SetFog(value); } }

    void SetFog(bool newValue)
    {
        RenderSettings.fog = newValue;

        foreach (var item in player.GetComponentsInChildren<Fog>())
        {
            SetupFog(item);
            item.enabled = newValue;
        }
    }

    void SetupFog(Fog fog)
    {
        if (fog.GetComponent<MixedRealityRender>() == null)
            return;
        if (fog.GetComponent<FogLIV>() != null)
            return;

        fog.gameObject.AddComponent<FogLIV>();
    }

    void Awake()
    {
        Instance = this;

        // Found once, so later fog changes reach only this object's children.
        player = GameObject.FindGameObjectWithTag("Player");
    }

}
