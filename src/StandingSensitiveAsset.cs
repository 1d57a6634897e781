/*
 * Shows an object only when the player is not in standing mode and the comfort setting has just
 * changed, and can hide it on the first grip press.
 */
using UnityEngine;

using NewtonVR;
using Jalvafen;

public class StandingSensitiveAsset : MonoBehaviour 
{
    public bool disableAfterUse;
    NVRPlayer player;

    void Start()
    {
        if(gameObject.activeInHierarchy)
        {
            // The flag is cleared here, so only the first such active object to start reads it as
            // true.
            gameObject.SetActive(StandingManager.Instance.level != StandingSystemLevel.Standing && GuidanceManager.Instance.confortChanged);
            GuidanceManager.Instance.confortChanged = false;
        }
        player = NVRPlayer.Instance;
    }

    void Update() // pas de detect quand le joueur enleve sa main du world model
    {
        // Hides the object once, on a grip press-down from any non-idle hand.
        if(disableAfterUse == false) return;

        foreach (var hand in player.Hands)
        {
            if(hand.CurrentHandState != GripState.Idle)
            {
                if(hand.Inputs[NVRButtons.Grip].PressDown)
                {
                    gameObject.SetActive(false);
                    disableAfterUse = false;
                }
            }
        }
    }
}
