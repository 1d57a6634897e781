/*
 * Holds one Hint per hand, taken from the NVRPlayer on this object, and routes show and hide
 * requests by the hand's IsLeft flag. The first instance to wake becomes the static One, and later
 * instances do not replace it.
 */
using UnityEngine;
using UnityEngine.UI;
using NewtonVR;

/// <summary>
/// This script is responsible of generating any hint visible in game.
/// </summary>
public class HintManager : MonoBehaviour
{
    public bool LeftHinting { get { return LeftHint.active; } }
    public bool RightHinting { get { return RightHint.active; } }

    public static HintManager One;

    public Hint LeftHint;
    public Hint RightHint;

    NVRPlayer player;

    void Awake()
    {
        if (One == null)
        {
            One = this;
        }
    }
    
	void Start()
    {
        player = this.GetComponent<NVRPlayer>();
        LeftHint.hand = player.LeftHand;
        RightHint.hand = player.RightHand;
    }

    /// <summary>
    /// Any hand with IsLeft false goes to RightHint.
    /// </summary>
    public void ShowHint(NVRHand hand, string text, HintAnim type, bool overrideHint)
    {
        if(hand.IsLeft)
        {
            LeftHint.setHint(text, type, overrideHint);
        }
        else
        {
            RightHint.setHint(text, type, overrideHint);
        }
    }

    public void HideHint(NVRHand hand)
    {
        if (hand == null)
            return;
        if (hand.IsLeft)
        {
            LeftHint.PopOut();
        }
        else
        {
            RightHint.PopOut();
        }
    }

    public void HideAllHint()
    {
        LeftHint.PopOut();
        RightHint.PopOut();
    }
}
