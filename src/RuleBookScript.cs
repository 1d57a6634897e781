/*
 * Shows book pages by swapping the second material of two page meshes, and turns pages when a
 * touching hand draws a set pattern on its touchpad. OnTriggerStay marks a hand as present, and
 * FixedUpdate drops it once a physics step passes without contact. While a hand is present,
 * WaitForChangePage matches the touchpad's x against paternValue.
 */
using NewtonVR;
using UnityEngine;

public class RuleBookScript : MonoBehaviour
{
    public Material[] matPage1;
    public Material[] matPage2;

    public MeshRenderer page1;
    public MeshRenderer page2;

    public float[] paternValue;
    public float precision;
    private int _actualPage = 0;
    private int _actualPaternGoal = 0;
    private float timer = 0;
    
    private bool handOver;

    private NVRHand hand;

    // Use this for initialization
    void Start()
    {
        Material[] MatArray = page1.materials;
        MatArray[1] = matPage1[_actualPage];
        page1.materials = MatArray;

        MatArray = page2.materials;
        MatArray[1] = matPage2[_actualPage];
        page2.materials = MatArray;

    }

    void FixedUpdate()
    {
        // OnTriggerStay sets handOver and this step clears it, so the hand is kept only while
        // contact keeps being reported each physics step.
        if (handOver)
        {
            handOver = false;
        }
        else if (hand != null)
            hand = null;
        
        if(hand != null)
        {
            WaitForChangePage();
        }
    }

    private void WaitForChangePage()
    {
        // Example: with paternValue {0.5, 0, -0.5} and precision 0.1, touching x near 0.5, then 0,
        // then -0.5 turns one page forward. The negated sequence -0.5, 0, 0.5 turns one page back.
        // Both directions share one step counter.
        if(Mathf.Abs(paternValue[_actualPaternGoal] - hand.InputDevice.GetAxis2D(NVRButtons.Axis0).x) < precision)
        {
            _actualPaternGoal += 1;
            if (_actualPaternGoal >= paternValue.Length)
            {
                _actualPaternGoal = 0;
                ChangePage(1);
            }
        }
        if(Mathf.Abs(-paternValue[_actualPaternGoal] - hand.InputDevice.GetAxis2D(NVRButtons.Axis0).x) < precision)
        {
            _actualPaternGoal += 1;
            if (_actualPaternGoal >= paternValue.Length)
            {
                _actualPaternGoal = 0;
                ChangePage(-1);
            }
        }

        // Lifting the finger from the touchpad restarts the pattern.
        if (!hand.InputDevice.GetTouch(NVRButtons.Touchpad))
        {
            _actualPaternGoal = 0;
        }
    }

    private void ChangePage(int i)
    {
        // Turns past the first or last page are ignored and play no sound.
        if (_actualPage + i >= 0 && _actualPage + i < matPage1.Length)
        {
            _actualPage += i;
            Material[] MatArray = page1.materials;
            MatArray[1] = matPage1[_actualPage];
            page1.materials = MatArray;

            MatArray = page2.materials;
            MatArray[1] = matPage2[_actualPage];
            page2.materials = MatArray;


            AkSoundEngine._PostEvent("Play_Sfx_Ob_Craft_Paper_Fold", gameObject);
        }
    }


    private void OnTriggerStay(Collider col)
    {
        if (col.tag == "Hand")
        {
            handOver = true;
            if (hand == null)
                hand = col.gameObject.GetComponentInParent<NVRHand>();
        }
    }

}
