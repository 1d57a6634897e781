/*
 * Strips fog from a mixed-reality camera for a single render. It saves the global and local fog
 * states, turns off whichever the flags select for the current Near or Far phase, then restores
 * both after rendering.
 */
using Kino;
using LIV.SDK.Unity;
using UnityEngine;


public class FogLIV : MonoBehaviour
{
    public bool RemoveLocalFogFar;

    /// <summary>
    /// With the defaults, only the Near phase drops local fog.
    /// </summary>
    public bool RemoveLocalFog => RemoveLocalFogNear && myMRRenderer.RenderingPhase == MixedRealityRender.Render.Near || RemoveLocalFogFar && myMRRenderer.RenderingPhase == MixedRealityRender.Render.Far;
    public bool RemoveGlobalFog = true;
    public bool RemoveLocalFogNear = true;
    private bool revertFogStateGlobal;
    private bool revertLocalFog;
    Fog fog;
    MixedRealityRender myMRRenderer;
    Transform player;

    private void Start()
    {
        fog = GetComponent<Fog>();
        myMRRenderer = GetComponent<MixedRealityRender>();
        player = GameSystemScript.Player.transform;
    }

    private void OnPreRender()
    {
        // Saved before any change so OnPostRender restores exactly what was there.
        revertFogStateGlobal = RenderSettings.fog;
        revertLocalFog = fog.enabled;
        if (RemoveGlobalFog)
        {
            RenderSettings.fog = false;
        }
        if (RemoveLocalFog)
        {
            fog.enabled = false;
        }

        // Runs even when local fog is removed; example: the player 5 units away gives a start
        // distance of 4.
        fog.startDistance = Vector3.Magnitude(player.position - transform.position) * 0.8f;
    }

    void OnPostRender()
    {
        RenderSettings.fog = revertFogStateGlobal;
        fog.enabled = revertLocalFog;
    }
}
