/*
 * Shows a tooltip for one VR controller. A text panel spawned from a prefab moves out from the End
 * point toward the AimTextBox point, turns to face the main camera and stays tied to End by a
 * line, while the controller part for the chosen button blinks. ShowText, HideText and Update form
 * a small state machine over isHinting, goingAway and newHintComing. A hint requested while
 * another is visible first sends the old one away, then is shown from Update once the old panel's
 * scale reaches zero. The static methods let other code reach the component on a given hand.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Valve.VR;

public class HintGenerator : MonoBehaviour
{
    GameObject monTexteObj;

    Transform aimT;
    GameObject endObj;
    Transform cameraT;
    Transform[] controllerChildren;
    TextMeshProUGUI tooltipText;
    MeshRenderer[] meshs;
    LineRenderer theLine;

    Coroutine blinking;

    public Color blinkColor;
    NewtonVR.NVRHand maMain;

    /// <summary>
    /// True from ShowText until Update sees the panel shrink to zero scale. While it is true, the
    /// application menu button dismisses the hint.
    /// </summary>
    internal bool isHinting;
    /// <summary>
    /// Set by HideText when GoodBye starts, so a second HideText does not retrigger it. Cleared
    /// once the panel has shrunk to zero scale.
    /// </summary>
    bool goingAway;

    /// <summary>
    /// Per-second factor for the Lerp in Update. The panel moves back toward End at twice this
    /// rate.
    /// </summary>
    public float lerpMovement;
    
    Color matColorCache;

    public GameObject prefabTexte;

    Animator anim;

    /// <summary>
    /// Static, so a text dismissed on one hand is also skipped by every other instance, including
    /// instances created after a scene load.
    /// </summary>
    static List<string> noShowList = new List<string>();

    /// <summary>
    /// Set when ShowText is called while a hint is visible. The requested button and text wait in
    /// the two caches below until the old panel has gone.
    /// </summary>
    bool newHintComing;

    string nextStringCache;
    
    NewtonVR.NVRButtons nextButtonCache;

    string currentTooltip;

    /// <summary>
    /// Called on every scene load through the sceneLoaded subscription made in Start. It rebuilds
    /// the same references Start sets, including a new text panel instance.
    /// </summary>
    void init(Scene scene, LoadSceneMode mode)
    {
        monTexteObj = Instantiate(prefabTexte, transform.position, Quaternion.identity);
        tooltipText = monTexteObj.GetComponentInChildren<TextMeshProUGUI>();
        cameraT = GameObject.FindGameObjectWithTag("MainCamera").transform;
        aimT = transform.Find("AimTextBox");
        endObj = transform.Find("End").gameObject;
        theLine = endObj.GetComponent<LineRenderer>();
        anim = monTexteObj.GetComponent<Animator>();
        maMain = gameObject.GetComponent<NewtonVR.NVRHand>();
        monTexteObj.SetActive(false);
        theLine.enabled = false;
    }

    void Start()
    {
        SceneManager.sceneLoaded += init;

        monTexteObj = Instantiate(prefabTexte, transform.position, Quaternion.identity);
        tooltipText = monTexteObj.GetComponentInChildren<TextMeshProUGUI>();
        cameraT = GameObject.FindGameObjectWithTag("MainCamera").transform;
        aimT = transform.Find("AimTextBox");
        endObj = transform.Find("End").gameObject;
        theLine = endObj.GetComponent<LineRenderer>();
        anim = monTexteObj.GetComponent<Animator>();
        maMain = gameObject.GetComponent<NewtonVR.NVRHand>();
        monTexteObj.SetActive(false);
        theLine.enabled = false;
    }
    
    void Update()
    {
        // Dismissing with the application menu stores the current text in noShowList, so ShowText
        // refuses that text from then on, then starts the exit.
        if (isHinting && maMain.InputDevice.GetPressDown(NewtonVR.NVRButtons.ApplicationMenu))
        {
            noShowList.Add(currentTooltip);
            HideText();
        }

        if (newHintComing)
        {
            monTexteObj.transform.position = Vector3.Lerp(monTexteObj.transform.position, endObj.transform.position, lerpMovement * Time.deltaTime * 2);
            lineUpdate();

            // Only an exactly zero localScale, which the panel's Animator has to reach, ends the
            // handover. Until then the old panel keeps moving toward End.
            if (monTexteObj.transform.localScale == Vector3.zero)
            {
                isHinting = false;
                goingAway = false;
                // isHinting is cleared first so that this ShowText call builds the queued hint
                // instead of queueing it again.
                ShowText(nextButtonCache, nextStringCache);
                newHintComing = false;
            }
        }
        else if (isHinting && !goingAway)
        {
            // Eases toward AimTextBox by a fraction of the remaining distance each frame. For
            // example, lerpMovement 5 at 60 fps covers about 8% of the gap per frame.
            monTexteObj.transform.position = Vector3.Lerp(monTexteObj.transform.position, aimT.position, lerpMovement * Time.deltaTime);
            lineUpdate();

            monTexteObj.transform.rotation = Quaternion.LookRotation(cameraT.position - monTexteObj.transform.position);
        }
        else if (monTexteObj != null)
        {
            // Reached whenever no hint is wanted, including while idle, so the panel is pulled
            // back to End every frame. At zero scale the panel and line are hidden and
            // currentTooltip is cleared.
            monTexteObj.transform.position = Vector3.Lerp(monTexteObj.transform.position, endObj.transform.position, lerpMovement * Time.deltaTime * 2);
            lineUpdate();

            if (monTexteObj.transform.localScale == Vector3.zero)
            {
                isHinting = false;
                goingAway = false;
                monTexteObj.SetActive(false);
                theLine.enabled = false;
                currentTooltip = null;
            }
        }
    }

    void lineUpdate()
    {
        // Index 1 follows the panel and index 0 stays at End, so the line always joins the
        // controller point to the text.
        theLine.SetPosition(1, monTexteObj.transform.position);
        theLine.SetPosition(0, endObj.transform.position);
    }

    void Refresh()
    {
        // Collects every child of the fourth child (index 3), the same transform that ShowText
        // searches by name for button parts.
        controllerChildren = new Transform[transform.GetChild(3).childCount];
        for (int i = 0; i < controllerChildren.Length; i++)
        {
            controllerChildren[i] = transform.GetChild(3).GetChild(i);
        }
    }

    public static void RefreshComponents(NewtonVR.NVRHand hand)
    {
    }

    void ShowText(NewtonVR.NVRButtons button, string text, bool highlightButton = true)
    {
        bool found = false;

        // The text is refused if it equals any entry of noShowList. The loop does not stop at the
        // first match, but the result is the same.
        for (int i = 0; i < noShowList.Count; i++)
        {
            if (text == noShowList[i])
            {
                found = true;
            }
        }

        if (!found)
        {
            // A visible hint is not replaced at once. The request is cached and HideText starts
            // the exit, and Update calls ShowText again once the old panel has shrunk to zero.
            if (isHinting)
            {
                newHintComing = true;
                nextButtonCache = button;
                nextStringCache = text;

                HideText();
            }
            else
            {
                isHinting = true;

                Refresh();

                // Stops a blink still running and restores the saved color before meshs is
                // replaced, so the old parts are not left tinted.
                if (blinking != null)
                {
                    StopCoroutine(blinking);
                    for (int j = 0; j < meshs.Length; j++)
                    {
                        meshs[j].material.color = matColorCache;
                    }

                    blinking = null;
                }

                // Only Grip (the rgrip and lgrip parts), Trigger, Touchpad and ApplicationMenu
                // select parts by child name. For any other button, meshs keeps its previous
                // array.
                if (button == NewtonVR.NVRButtons.Grip)
                {
                    meshs = new MeshRenderer[2];
                    meshs[0] = transform.GetChild(3).Find("rgrip").GetComponent<MeshRenderer>();
                    meshs[1] = transform.GetChild(3).Find("lgrip").GetComponent<MeshRenderer>();
                }
                else if (button == NewtonVR.NVRButtons.Trigger)
                {
                    meshs = new MeshRenderer[1];
                    meshs[0] = transform.GetChild(3).Find("trigger").GetComponent<MeshRenderer>();
                }
                else if (button == NewtonVR.NVRButtons.Touchpad)
                {
                    meshs = new MeshRenderer[1];
                    meshs[0] = transform.GetChild(3).Find("trackpad").GetComponent<MeshRenderer>();
                }
                else if (button == NewtonVR.NVRButtons.ApplicationMenu)
                {
                    meshs = new MeshRenderer[1];
                    meshs[0] = transform.GetChild(3).Find("button").GetComponent<MeshRenderer>();
                }

                // Only the first part's color is saved. Every blinking part is later restored to
                // this one color.
                matColorCache = meshs[0].material.color;

                blinking = StartCoroutine(MaterialBlink());

                monTexteObj.SetActive(true);
                monTexteObj.transform.position = endObj.transform.position;

                if (!goingAway)
                {
                    anim.SetTrigger("LetsGo");
                }

                theLine.enabled = true;
                tooltipText.text = text;

                currentTooltip = text;
            }
        }
    }

    /// <summary>
    /// Eases every selected part toward blinkColor for about one second, then toward white for
    /// about one second, then starts a new copy of itself stored in blinking so it can be stopped.
    /// A Lerp factor of Time.deltaTime at 60 fps moves 1/60 of the gap per frame, so after one
    /// second a color is only about 63% of the way to its target.
    /// </summary>
    System.Collections.IEnumerator MaterialBlink()
    {
        float timer = 0;
        while (timer < 1)
        {
            for (int i = 0; i < meshs.Length; i++)
            {
                meshs[i].material.color = Color.Lerp(meshs[i].material.color, blinkColor, Time.deltaTime);
            }
            yield return null;
            timer += Time.deltaTime;
        }

        timer = 0;
        while (timer < 1)
        {
            for (int i = 0; i < meshs.Length; i++)
            {
                meshs[i].material.color = Color.Lerp(meshs[i].material.color, Color.white, Time.deltaTime);
            }
            yield return null;
            timer += Time.deltaTime;
        }

        blinking = StartCoroutine(MaterialBlink());
    }

    void HideText()
    {
        if (blinking != null)
        {
            StopCoroutine(blinking);
            for (int j = 0; j < meshs.Length; j++)
            {
                meshs[j].material.color = matColorCache;
            }
            blinking = null;
        }

        // goingAway keeps GoodBye from being triggered again while the panel is already leaving.
        if (monTexteObj != null && !goingAway)
        {
            goingAway = true;
            anim.SetTrigger("GoodBye");
        }
    }


    /// <summary>
    /// Returns the HintGenerator on the hand's own GameObject, or null for a null hand or a hand
    /// without one.
    /// </summary>
    static HintGenerator GetControllerButtonHints(NewtonVR.NVRHand hand)
    {
        if (hand != null)
        {
            HintGenerator comp = hand.GetComponent<HintGenerator>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    public static void ShowTextHint(NewtonVR.NVRHand hand, NewtonVR.NVRButtons button, string text, bool highlightButton = true)
    {
        HintGenerator controllerButtonHints = GetControllerButtonHints(hand);
        if (controllerButtonHints != null)
        {
            controllerButtonHints.ShowText(button, text, highlightButton);
        }
    }

    public static void HideAllTextHint()
    {
        HintGenerator[] comp = GameObject.FindObjectsOfType<HintGenerator>();

        // Does nothing if no instance exists in the scene. Otherwise every instance found is told
        // to hide.
        if (comp.Length > 0 && comp[0] != null)
        {
            for (int i = 0; i < comp.Length; i++)
            {
                comp[i].HideText();
            }
        }
    }

    public static void HideTextHint(NewtonVR.NVRHand hand)
    {
        HintGenerator controllerButtonHints = GetControllerButtonHints(hand);
        if (controllerButtonHints != null)
        {
            controllerButtonHints.HideText();
        }
    }
}
