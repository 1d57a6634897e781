/*
 * Drives a held toy's Animator from the grab state of the NVRInteractableItem on the same object.
 * It shows Idle when the toy is not held, Happy when it is held, and Fear when it is held with the
 * secondary button down. The cached state means each trigger fires once per change, not on every
 * frame.
 */
using NewtonVR;
using UnityEngine;

public class BobbyRTMAnimation : MonoBehaviour
{
    NVRInteractableItem obj;
    Animator anim;
    BobbyState state;

    void Start()
    {
        obj = GetComponent<NVRInteractableItem>();
        anim = GetComponentInChildren<Animator>();
        state = BobbyState.Idle;

        state = BobbyState.Idle;
    }

    // Update is called once per frame
    void Update()
    {
        // Skips the frame while the animator object is inactive or has no controller, so no
        // trigger is set on it.
        if (!anim.gameObject.activeSelf || anim.runtimeAnimatorController == null)
        {
            return;
        }

        if (obj.IsAttached && obj.AttachedHand.SecondaryButtonPressed) {
            if (state != BobbyState.Fear) {
                anim.SetTrigger("Fear");
                state = BobbyState.Fear;
            }
        }
        else if(!obj.IsAttached) {
            if (state != BobbyState.Idle) {
                anim.SetTrigger("Idle");
                state = BobbyState.Idle;
            }
        }
        else if (obj.IsAttached) {
            if (state != BobbyState.Happy) {
                anim.SetTrigger("Happy");
                state = BobbyState.Happy;
            }
        }
    }
}
