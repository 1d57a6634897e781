/*
 * Turns an image into a VR press button. When a collider tagged Hand enters or leaves, the image
 * is tinted. A trigger press while the hand is inside plays a sound, calls AddOne or RemoveOne on
 * the parent BuyButtonWrapper and pulses the hand's haptics.
 */
using UnityEngine;
using TMPro;
using Valve.VR.InteractionSystem;
using HTC.UnityPlugin.Vive;
using NewtonVR;

public class ArrowButtonScript : MonoBehaviour
{
    /// <summary>
    /// Transition compares this value exactly. Any value other than AddOne or RemoveOne still plays
    /// the sound and flashes the clicked color.
    /// </summary>
    public string onButtonClick;
    public string stringValueOptional;
    public Color couleurDeBase;
    public Color couleurHover;
    public Color couleurButtonClicked;
    public float tempsDelaiClics;

    BuyButtonWrapper buyButtonScript;
    AudioSource audiosource;

    UnityEngine.UI.Image leBouton;

    // Use this for initialization
    void Start()
    {
        leBouton = GetComponent<UnityEngine.UI.Image>();
        audiosource = GetComponent<AudioSource>();
        buyButtonScript = GetComponentInParent<BuyButtonWrapper>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider col)
    {

        if (col.gameObject.CompareTag("Hand"))
        {
            leBouton.color = couleurHover;
        }

    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
        {
            // GetPressDown is true only on the frame the trigger goes down, so holding the trigger
            // inside the collider gives one click, not one per frame.
            if (col.gameObject.GetComponentInParent<NewtonVR.NVRHand>().InputDevice.GetPressDown(NewtonVR.NVRButtons.Trigger))
            {
                NVRHand laMainCam = col.gameObject.GetComponentInParent<NVRHand>();

                StartCoroutine(Transition(tempsDelaiClics));
                laMainCam.InputDevice.TriggerHapticPulse(500, NewtonVR.NVRButtons.Touchpad);
                
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
        {
            leBouton.color = couleurDeBase;
        }
    }

    System.Collections.IEnumerator Transition(float delai)
    {
        leBouton.color = couleurButtonClicked;


        audiosource.Play();
        if (onButtonClick == "AddOne")
        {
            buyButtonScript.AddOne();
        }
        else if (onButtonClick == "RemoveOne")
        {
            buyButtonScript.RemoveOne();
        }

        yield return new WaitForSeconds(delai);



        // Goes back to the base color even if the hand is still inside. The hover color returns
        // only when the hand enters again.
        leBouton.color = couleurDeBase;
    }
}
