/*
 * A grabbable wall clock that shows the progress of the day or night by rotating two hands and
 * keeps its status text and hover hint in step with that state. A grab starts the skip to the next
 * day. The hint text is recomputed through listeners on the day/night trigger and the
 * trader-passed event, while the hint's visibility is settled each Update from a flag that
 * HoveringUpdate sets. The grab is released at once, so the clock works like a press.
 */
using UnityEngine;
using NewtonVR;
using UnityEngine.Events;

public class ClockScript : NVRInteractable
{

    Transform grandeAig;
    Transform petiteAig;
    GameTextLink txtLink;

    public UnityEvent OnHovering; // popup event placed in editor for popup logic

    bool showHint;
    NVRHand lastHintedHand;

    HintAnim anim;
    string textToDisplay;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        if (GameSystemScript.Instance.ArcadeMode)
        {
            gameObject.SetActive(false);
        }

        grandeAig = transform.Find("GrandeAiguille");
        petiteAig = transform.Find("PetiteAiguille");
        txtLink = GetComponentInChildren<GameTextLink>();

        GameSystemScript.Instance.DayNightTrigger.AddListener(RefreshClockHint);
        CrowdManager.Instance.OnTraderPassed.AddListener(RefreshClockHint);

        // These settings keep a grip from attaching the clock or changing its physics.
        CanAttach = false;
        DisableKinematicOnAttach = false;
        EnableKinematicOnDetach = false;
        EnableGravityOnDetach = false;
    }

    void RefreshClockHint()
    {
        RefreshHint(); // intricacies are already included in the hint methode
    }

    public override void HoveringUpdate(NVRHand hand, float forTime)
    {
        base.HoveringUpdate(hand, forTime);

        if (OnHovering != null)
            OnHovering.Invoke();

        // showHint stays true only until the next ManageHintVisibility call clears it, so the hint
        // remains shown only while hovering keeps setting it.
        showHint = true;
    }

    void ManageHintVisibility()
    {
        if (showHint)
        {
            // ShowHint is called only when the hovering hand changes, after the previous hand's
            // hint is hidden, not on every frame. Text recomputed while the same hand hovers
            // therefore appears on the next change of hand.
            if(lastHintedHand != HoveringHand)
            {
                if(lastHintedHand != null)
                {
                    HintManager.One.HideHint(lastHintedHand);
                }

                lastHintedHand = HoveringHand;
                HintManager.One.ShowHint(lastHintedHand, textToDisplay, anim, true);
            }
        }
        else
        {
            if(lastHintedHand != null)
            {
                HintManager.One.HideHint(lastHintedHand);
                lastHintedHand = null;
            }
        }

        showHint = false;
    }

    void RefreshHint()
    {
        // At night, hint 26 or 27 is chosen by whether the search tutorial was done. By day before
        // the trader passes, hint 25 is used on the first day and 24 otherwise. After the trader
        // passes, hint 25 is shown with no animation.
        anim = HintAnim.Warning;

        if (GameSystemScript.Instance.nightTime)
        {
            textToDisplay = GuidanceManager.Instance.HadSearchTutorial ? GameTextManager.Instance.GetHint(26) : GameTextManager.Instance.GetHint(27);
        }
        else if (!CrowdManager.Instance.traderPassed)
        {
            textToDisplay = GameSystemScript.Instance.FirstDay ? GameTextManager.Instance.GetHint(25) : GameTextManager.Instance.GetHint(24);
        }
        else
        {
            anim = HintAnim.Nothing;
            textToDisplay = GameTextManager.Instance.GetHint(25);
        }
    }

    public override void BeginInteraction(NVRHand hand)
    {
        base.BeginInteraction(hand);

        if(!GameSystemScript.Instance.ArcadeMode)
        {
            // The skip starts only after the trader has passed or at night, and not while a skip
            // is already running or fouilleIsActive is set. The coroutine is stored in
            // isGoingToBed.
            if (CrowdManager.Instance.traderPassed || GameSystemScript.Instance.nightTime)
            {
                if (!GameSystemScript.Instance.SkipingToDay && !GameSystemScript.Instance.fouilleIsActive)
                {
                    GameSystemScript.Instance.isGoingToBed = StartCoroutine(GameSystemScript.Instance.ClockSkip(this.gameObject));
                    AkSoundEngine._PostEvent("Play_Sfx_Clock_Start", gameObject);
                }
            }
        }

        // Releasing at once lets the clock be grabbed again.
        EndInteraction(); // lets the clock be gripped more than once
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        ManageHintVisibility();

        if (GameSystemScript.Instance.nightTime)
        {
            if (GameSystemScript.Instance.ArcadeMode)
            {
                // In arcade mode the big hand turns 12 times and the small hand once over the
                // whole night, both scaled by facteurMultiplicateurAiguilles.
                Quaternion RotationX = Quaternion.Euler(GameSystemScript.Instance.ratioAvancementNuit * 360 * 12 * GameSystemScript.Instance.facteurMultiplicateurAiguilles, 0, 0);
                grandeAig.localRotation = RotationX;
                RotationX = Quaternion.Euler(GameSystemScript.Instance.ratioAvancementNuit * 360 * GameSystemScript.Instance.facteurMultiplicateurAiguilles, 0, 0);
                petiteAig.localRotation = RotationX;
            }
            else
            {
                // Otherwise, at night the big hand turns 6 times and the small hand half a turn,
                // from 0 to 180 degrees.
                Quaternion RotationX = Quaternion.Euler(GameSystemScript.Instance.ratioAvancementNuit * 360 * 6 * GameSystemScript.Instance.facteurMultiplicateurAiguilles, 0, 0);
                grandeAig.localRotation = RotationX;
                RotationX = Quaternion.Euler(GameSystemScript.Instance.ratioAvancementNuit * 180 * GameSystemScript.Instance.facteurMultiplicateurAiguilles, 0, 0);
                petiteAig.localRotation = RotationX;
            }            
        }
        else
        {
            // By day the big hand also turns 6 times, and the small hand runs from 180 to 360
            // degrees, so day and night together make one full turn. Example: with a day ratio of
            // 0.5 and a factor of 1, the big hand is at 1080 degrees and the small hand at 270.
            Quaternion RotationX = Quaternion.Euler(GameSystemScript.Instance.ratioAvancementJour * 360 * 6 * GameSystemScript.Instance.facteurMultiplicateurAiguilles, 0, 0);
            grandeAig.localRotation = RotationX;
            RotationX = Quaternion.Euler(180 + GameSystemScript.Instance.ratioAvancementJour * 180 * GameSystemScript.Instance.facteurMultiplicateurAiguilles, 0, 0);
            petiteAig.localRotation = RotationX;
        }
        
        if (GameSystemScript.Instance.nightTime)
        {
            // Text 5 is for night, 1 for before the trader passes and 6 for after. The ID is
            // checked first, so SetText runs only when the state changes.
            if (txtLink.plateformTexts[0].ID != 5)
            {
                txtLink.plateformTexts[0].ID = 5;
                txtLink.SetText();
            }
        }
        else if (!CrowdManager.Instance.traderPassed)
        {
            if (txtLink.plateformTexts[0].ID != 1)
            {
                txtLink.plateformTexts[0].ID = 1;
                txtLink.SetText();
            }
        }
        else
        {
            if (txtLink.plateformTexts[0].ID != 6)
            {
                txtLink.plateformTexts[0].ID = 6;
                txtLink.SetText();
            }
        }
    }
}
