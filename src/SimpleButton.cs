/*
 * A trigger-based VR button. While a "Hand"-tagged collider stays inside, it fires onHover every
 * physics step, stores that hand, and fires onPressed once when the hold button goes down. Update
 * fires onReleased once the stored hand's hold axis drops below 0.1, even after the hand leaves.
 * _active keeps press and release alternating.
 */
using NewtonVR;
using UnityEngine;
using UnityEngine.Events;

public class SimpleButton : MonoBehaviour
{
    public UnityEvent onPressed;
    public UnityEvent onReleased;
    public UnityEvent onHover;

    private bool _active;
    private NVRHand _hand;
    public NVRHand hand {
        get
        {
            return _hand;
        }
    }
    
    private void Update()
    {
        if (_hand != null && _hand.HoldButtonAxis < 0.1f && _active)
        {
            _active = false;
            onReleased.Invoke();
        }
    }
    
    private void OnTriggerStay(Collider col)
    {
        if (col.gameObject.CompareTag("Hand"))
        {
            onHover.Invoke();

            _hand = col.attachedRigidbody.GetComponentInParent<NVRHand>();
            if (_hand.HoldButtonDown && !_active)
            {
                _active = true;
                onPressed.Invoke();
            }
        }  
    }

}
