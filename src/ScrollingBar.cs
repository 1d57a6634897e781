/*
 * Drives a scroll indicator from a ScrollingSnapScript. Initialize must be called first: it finds
 * the MaxPos, MinPos and CurrentPos children and measures the content range and the indicator
 * range. Each Update turns the content offset into a ratio and places CurrentPos clamped between
 * MinPos and MaxPos. Comparing that with the position saved in LateUpdate, it tilts the bar toward
 * ±35° and sets the animator bools while moving, easing back to upright when still.
 */
using UnityEngine;

public class ScrollingBar : MonoBehaviour
{
    private Transform clampMin;
    private Transform clampMax;
    private Transform theBar;
    private float distanceReal;
    private float distanceClamp;
    private float ratio;


    private Vector3 relativePosition;
    private Vector3 previousPosition;

    private Animator anim;

    private bool boingLeft;
    private bool boingRight;

    [HideInInspector]
    public ScrollingSnapScript s;

    public void Initialize(ScrollingSnapScript snapScript)
    {
        clampMax = transform.Find("MaxPos");
        clampMin = transform.Find("MinPos");
        theBar = transform.Find("CurrentPos");
        anim = GetComponent<Animator>();

        s = snapScript;

        distanceReal = s.clampMaxButton.localPosition.x - s.clampMinButton.localPosition.x;
        distanceClamp = clampMax.localPosition.x - clampMin.localPosition.x;
    }

    void Update()
    {
        relativePosition = s.scrollingTransform.localPosition + s.readAnchor.localPosition + s.clampMinButton.transform.localPosition;

        // Guards a zero range. Example: range 10 and relative x -5 give ratio -0.5; with MinPos x
        // 0 and indicator range 2, the bar goes to 0 - (-0.5 × 2) = 1.
        ratio = distanceReal != 0 ? relativePosition.x / distanceReal : 0;
        theBar.localPosition = new Vector3(Mathf.Clamp((clampMin.localPosition.x - ratio * distanceClamp), clampMin.localPosition.x, clampMax.localPosition.x), theBar.localPosition.y, theBar.localPosition.z);

        // The 0.01 dead zone stops jitter from flipping the direction animation.
        if (previousPosition.x > theBar.localPosition.x && Mathf.Abs(previousPosition.x - theBar.localPosition.x) > 0.01f)
        {
            GoingLeft();
        }
        else if (previousPosition.x < theBar.localPosition.x && Mathf.Abs(previousPosition.x - theBar.localPosition.x) > 0.01f)
        {
            GoingRight();
        }
        else
        {
            GoingNowhereSnifSnif();
        }


    }

    void LateUpdate()
    {
        // Saved after every Update, so the next frame compares against this frame's final
        // position.
        previousPosition = theBar.localPosition;
    }

    void GoingLeft()
    {
        // The flags make the animator parameters change only when the direction changes.
        if (!boingLeft)
        {
            boingLeft = true;
            anim.SetBool("goingLeft", true);
            anim.SetBool("goingRight", false);
            boingRight = false;
        }
        // Lerping with 4 × deltaTime closes part of the gap each frame, so the tilt eases in.
        theBar.localRotation = Quaternion.Lerp(theBar.localRotation, Quaternion.Euler(0, 0, 35), 4 * Time.deltaTime);
    }


    void GoingRight()
    {
        if (!boingRight)
        {
            boingRight = true;
            anim.SetBool("goingLeft", false);
            anim.SetBool("goingRight", true);
            boingLeft = false;
        }
        theBar.localRotation = Quaternion.Lerp(theBar.localRotation, Quaternion.Euler(0, 0, -35), 4 * Time.deltaTime);
    }

    void GoingNowhereSnifSnif()
    {
        if (boingLeft || boingRight)
        {
            boingLeft = false;
            boingRight = false;
            anim.SetBool("goingLeft", false);
            anim.SetBool("goingRight", false);
        }
        theBar.localRotation = Quaternion.Lerp(theBar.localRotation, Quaternion.Euler(0, 0, 0), 4 * Time.deltaTime);
    }
}
