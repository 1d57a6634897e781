/*
 * Lets a hand inside this trigger call PostFouille with its trigger button, then blocks repeats
 * for five seconds through the Unactive coroutine.
 */
using System.Collections;
using UnityEngine;
using NewtonVR;

public class StopIsolement : MonoBehaviour {
	bool handOver;
	NVRHand hand;
    bool active = false;

	void Update () {
        if (handOver && !this.active)
        {
            if (this.hand.InputDevice.GetPressDown(NVRButtons.Trigger))
            {
                GameSystemScript.Instance.PostFouille();
                StartCoroutine(Unactive());
            }
        }
        else if (this.hand != null)
        {
            this.hand = null;
        }
	}

    void FixedUpdate () {
        // Cleared each physics step and set again by OnTriggerStay, so it is true only while a
        // hand stays inside.
        handOver = false;
    }

    IEnumerator Unactive()
    {
        this.active = true;
        yield return new WaitForSeconds(5);
        this.active = false;
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Hand" && !this.active)
        {
            handOver = true;
            if (this.hand == null)
                this.hand = col.gameObject.GetComponentInParent<NVRHand>();
        }
    }
}
