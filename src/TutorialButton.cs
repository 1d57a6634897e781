/*
 * VR push button that advances the tutorial when a hand presses it and then withdraws.
 * OnTriggerStay marks hovering and grabs the touching NVRHand. FixedUpdate turns this into the
 * highlight and a Push animation. Once the hand is cleared, it plays Release, calls
 * loadNextTutorial, disables the collider and hides the button half a second later with a
 * particle.
 */
using NewtonVR;
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    NVRHand hand;
    Animator anim;
    GameObject hl;
    bool hovering;
    TutorialManager tutorialManager;
    bool pressing;
    BoxCollider col;
    GameObject next, exit;


    private void Start()
    {
        hl = transform.Find("Highlight").gameObject;
        anim = GetComponentInChildren<Animator>();
        tutorialManager = FindObjectOfType<TutorialManager>();
        col = GetComponent<BoxCollider>();
        next = transform.Find("Button").Find("Box008").Find("NextButton").gameObject;
        exit = transform.Find("Button").Find("Box008").Find("ExitButton").gameObject;
        exit.SetActive(false);

        // The button starts hidden after caching its children and stays hidden until it is
        // activated elsewhere.
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (hovering && !hl.activeSelf)
        {
            hl.SetActive(true);
        }
        else if (!hovering && hl.activeSelf)
        {
            // The hand is cleared only when hovering stops, and that clearing is what triggers the
            // release branch below.
            hl.SetActive(false);
            hand = null;
        }

        if (hand != null && !pressing)
        {
            anim.SetTrigger("Push");
            pressing = true;
        }
        else if (hand == null && pressing)
        {
            anim.SetTrigger("Release");
            // The collider stays off until delayUnactive re-enables it, so the button cannot be
            // pressed again during that half second.
            col.enabled = false;
            pressing = false;
            tutorialManager.loadNextTutorial();
            StartCoroutine(delayUnactive());
        }
        // Reset on every physics step. OnTriggerStay sets it again while a hand stays inside, so
        // one step without contact counts as leaving.
        hovering = false;
    }

    /// <summary>
    /// Swaps the Next label for the Exit label.
    /// </summary>
    public void changeText()
    {
        exit.SetActive(true);
        next.SetActive(false);
    }

    System.Collections.IEnumerator delayUnactive()
    {
        yield return new WaitForSeconds(0.5f);
        PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], this.transform.position, this.transform.rotation, Clusters.Particle, false);
        col.enabled = true;
        this.gameObject.SetActive(false);
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Hand")
        {
            hovering = true;
            if (hand == null)
            {
                // Only the first hand found is kept until hovering ends.
                hand = col.gameObject.GetComponentInParent<NVRHand>();
            }
        }
    }
}
