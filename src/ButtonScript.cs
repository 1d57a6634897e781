/*
 * Turns a hand-tagged trigger collider into a VR push button. A hovering hand plays a highlight,
 * pressing the hold button fires the action chosen by onButtonClick, and leaving resets the look.
 * Each action goes to the TraderMaster found in the scene, the BuyButtonWrapper above this object,
 * or a parent Announcer. The quantity arrows (AddOne and RemoveOne) also auto-repeat: Update times
 * how long the press lasts, while the Holding coroutine ticks every 0.2 seconds and steps once
 * hold is set. Start must have cached its references before any trigger or refresh call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NewtonVR;

public class ButtonScript : MonoBehaviour
{
    /// <summary>
    /// Compared with the current image color in OnTriggerEnter; if the button already shows this
    /// color, the hover effect is not replayed.
    /// </summary>
    public Color couleurHover;
    public Color couleurButtonClicked;
    public Color sellColorTampon;
    public Color pinnedColorOnly;
    public OnButtonClick onButtonClick;
    /// <summary>
    /// Seconds the press must last before Holding starts repeating. With the default 1 and the 0.2
    /// s tick, repeats begin about one second after the press and then come five per second.
    /// </summary>
    public float delaiHold = 1f;
    public int intValue;
    private bool isHovering;
    private ButtonAnimator banim;
    private Jalvafen.TraderMaster tablet;
    private BuyButtonWrapper buyButtonScript;

    private Image leBoutonColoring;
    internal SpawnableObject[] objectsToComplete;

    public enum OnButtonClick
    {
        dealClosed,
        dealRessourcesWindow,
        dealToolsWindow,
        dealRootWindow,
        dealFurnitureWindow,
        dealSpecialWindow,
        dealJobWindow,

        AddOne,
        RemoveOne,
        balanceTheDeal,

        completeJob,
        endLevel,

        okAnnouncer,
    }

    /// <summary>
    /// Color applied by refreshButtonUI; OnTriggerExit plays the exit animation only while the
    /// image differs from it.
    /// </summary>
    public Color couleurDeBase = Color.red;
    Coroutine holdCoroutine;
    bool active, hold;
    float delayMeasure;

    uint AudioOver, AudioClick;

    void Start()
    {
        // Colors a 'ColorPiece' image under the first child when one exists, otherwise this
        // object's own Image; refreshButtonUI repeats the same lookup.
        if(transform.childCount > 0 && transform.GetChild(0).Find("ColorPiece") != null)
        {
            leBoutonColoring = transform.GetChild(0).Find("ColorPiece").GetComponent<Image>();
        }else
        {
            leBoutonColoring = GetComponent<Image>();
        }

        AudioOver = AkSoundEngine.GetIDFromString("Play_Sfx_UI_Highlight");
        // The plus and minus arrows get their own click sounds; every other action uses the plus
        // sound.
        if (onButtonClick == OnButtonClick.AddOne)
        {
            AudioClick = AkSoundEngine.GetIDFromString("Play_Sfx_UI_Plus");
        }
        else if (onButtonClick == OnButtonClick.RemoveOne)
        {
            AudioClick = AkSoundEngine.GetIDFromString("Play_Sfx_UI_Minus");
        }
        else
        {
            AudioClick = AkSoundEngine.GetIDFromString("Play_Sfx_UI_Plus");
        }

        tablet = FindObjectOfType<Jalvafen.TraderMaster>();
        buyButtonScript = GetComponentInParent<BuyButtonWrapper>();
        banim = GetComponent<ButtonAnimator>();
        sellColorTampon = couleurDeBase;

    }

    private void Update()
    {

        // Counts only while a press is active and a repeat coroutine has been started, so the
        // timer only matters for the arrow actions.
        if (active && holdCoroutine != null)
        {
            delayMeasure += Time.deltaTime;
            if(delayMeasure >= delaiHold)
            {
                hold = true;
            }
            else
            {
                hold = false;
            }
        }
        else if (delayMeasure != 0)
        {
            delayMeasure = 0;
        }
    }
    /// <summary>
    /// Repeat loop for the arrows. Every 0.2 s while the press stays active, it steps once if hold
    /// is set, then starts a fresh copy of itself and stores it in holdCoroutine so later
    /// StopCoroutine calls reach the live instance. Example: pressed at t=0, Transition steps once;
    /// the ticks at 0.2 to 0.8 do nothing, and from the tick after delayMeasure reaches 1, each
    /// tick adds a step.
    /// </summary>
    IEnumerator Holding(OnButtonClick c)
    {
        yield return new WaitForSeconds(0.2f);
        if (active)
        {
            if (hold)
            {
                AkSoundEngine._PostEvent(AudioClick, gameObject);
                banim.SetAnimTrigger(Triggers.ParticulesClick);
                if (c == OnButtonClick.AddOne)
                {
                    buyButtonScript.AddOne();
                }
                else if (c == OnButtonClick.RemoveOne)
                {
                    buyButtonScript.RemoveOne();
                }
            }
            holdCoroutine = StartCoroutine(Holding(c));
        }

    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
        {
            // A buy arrow with nothing in store, or a sell arrow with nothing wanted, gets no
            // hover feedback. The counts come from the parent wrapper's amountInStore and
            // amountWanted fields; without a wrapper neither test passes, so hover plays.
            bool emptyArrow = buyButtonScript && (buyButtonScript.amountInStore == 0 && transform.name == "BuyArrow") || (buyButtonScript && buyButtonScript.amountWanted == 0 && transform.name == "SellArrow");
            if (!emptyArrow && leBoutonColoring.color != couleurHover)
            {
                banim.SetAnimTrigger(Triggers.HandEnter);
                AkSoundEngine._PostEvent(AudioOver, gameObject);
            }
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
        {
            NVRHand hand = col.attachedRigidbody.GetComponentInParent<NVRHand>();
            
            // Fires once on the press edge, because active stays set until the hold axis drops
            // below 0.1; only that low axis value counts as a release.
            if (hand.HoldButtonDown && !active)
            {
                active = true;
                Transition();
            }else if(hand.HoldButtonAxis < 0.1f)
            {
                active = false;
                // Releasing stops any running repeat and clears hold, so the next press starts
                // with single steps again.
                if (holdCoroutine != null)
                {
                    StopCoroutine(holdCoroutine);
                    hold = false;
                }
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
        {
            // Arrows skip the exit animation; other buttons play it only if the image is not
            // already back at couleurDeBase.
            bool isArrow = onButtonClick == OnButtonClick.AddOne || onButtonClick == OnButtonClick.RemoveOne;
            if (!isArrow && leBoutonColoring.color != couleurDeBase)
            {
                banim.SetAnimTrigger(Triggers.HandExit);
            }
            // Leaving the trigger stops the repeat even while the button is still held.
            if (holdCoroutine != null)
            {
                StopCoroutine(holdCoroutine);
                hold = false;
            }
        }
    }

    private void Transition()
    {
        // The sound and click particles play for every action before the dispatch below.
        AkSoundEngine._PostEvent(AudioClick, gameObject);
        banim.SetAnimTrigger(Triggers.ParticulesClick);
        if (onButtonClick == OnButtonClick.dealClosed)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
            tablet.DealClosed();
        }
        else if (onButtonClick == OnButtonClick.dealRessourcesWindow)
        {
            // The window actions only reset the animator in this method.
            banim.SetAnimTrigger(Triggers.MakeNull);
        }
        else if (onButtonClick == OnButtonClick.dealToolsWindow)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
        }
        else if (onButtonClick == OnButtonClick.dealRootWindow)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
        }
        else if (onButtonClick == OnButtonClick.dealFurnitureWindow)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
        }
        else if (onButtonClick == OnButtonClick.dealSpecialWindow)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
        }
        else if (onButtonClick == OnButtonClick.dealJobWindow)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
        }

        else if (onButtonClick == OnButtonClick.AddOne)
        {
            // One step happens at once, and any earlier repeat is stopped so only one Holding loop
            // runs for this button.
            buyButtonScript.AddOne();
            if(holdCoroutine != null)
            {
                StopCoroutine(holdCoroutine);
            }
            holdCoroutine = StartCoroutine(Holding(onButtonClick));
        }
        else if (onButtonClick == OnButtonClick.RemoveOne)
        {
            buyButtonScript.RemoveOne();
            if (holdCoroutine != null)
            {
                StopCoroutine(holdCoroutine);
            }
            holdCoroutine = StartCoroutine(Holding(onButtonClick));
        }
        else if (onButtonClick == OnButtonClick.balanceTheDeal)
        {
            tablet.tradeScript.BalanceTheDeal();
        }

        else if (onButtonClick == OnButtonClick.completeJob)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
            tablet.jobScript.CompleteJob(0);
        }

        else if (onButtonClick == OnButtonClick.endLevel)
        {
            tablet.jobScript.EndLevel(intValue);
        }
        else if (onButtonClick == OnButtonClick.okAnnouncer)
        {
            banim.SetAnimTrigger(Triggers.MakeNull);
            GetComponentInParent<Announcer>().NextAnnounce();
        }
    }

    /// <summary>
    /// Restores couleurDeBase and resets the animator; banim is cached in Start, so Start must have
    /// run first.
    /// </summary>
    public void refreshButtonUI()
    {
        if (transform.childCount > 0 && transform.GetChild(0).Find("ColorPiece") != null)
        {
            leBoutonColoring = transform.GetChild(0).Find("ColorPiece").GetComponent<Image>();
        }
        else
        {
			leBoutonColoring = GetComponent<Image>();
		}

		leBoutonColoring.color = couleurDeBase;
        banim.SetAnimTrigger(Triggers.MakeNull);
    }
}
