/*
 * Drives an arcade button's press animation from hand contact. OnTriggerStay flags a Hand-tagged
 * collider as present, and FixedUpdate turns each change in that flag into a single Push or
 * Release trigger.
 */
using UnityEngine;

public class ArcadeButtonScript : MonoBehaviour
{
    NewtonVR.NVRHand hand;
    Animator anim;
    GameObject hl;
    bool hovering;
    bool pressing;
	// Use this for initialization
	void Start ()
    {
        anim = GetComponentInChildren<Animator>();
    }

    private void FixedUpdate()
    {
        if(hovering && !pressing)
        {
            anim.SetTrigger("Push");
            pressing = true;
        }
        else if(!hovering && pressing)
        {
            anim.SetTrigger("Release");
            pressing = false;
        }
        // Cleared after use, so OnTriggerStay must set it again before the next FixedUpdate or the
        // button releases.
        hovering = false;
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.tag == "Hand")
        {
            hovering = true;
            if (hand == null)
            {
                hand = col.gameObject.GetComponentInParent<NewtonVR.NVRHand>();
            }
        }
    }
}
