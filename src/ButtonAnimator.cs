/*
 * Gives a button its visual feedback. Hover enter and exit fire Animator triggers and fade a
 * colour image between ButtonScript's base and hover colours. An action spawns a pooled particle
 * tinted with the image's current colour, and Nullifier fires its own trigger. Initialize turns
 * the chosen enum value into two flags and looks up pieces under the first child, so
 * SetAnimTrigger relies on Start having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Kino;

public class ButtonAnimator : MonoBehaviour
{
    [HideInInspector] public Animator anim;

    public enum ButtonAnimType
    {
        ColorAndMotion,
        ColorOnly,
        MotionOnly,
        Nothing
    }

    public ButtonAnimType buttonAnimType = ButtonAnimType.ColorOnly;

    Klak.Motion.BrownianMotion brown;
    ButtonScript bttn;

    bool isColor;
    Image colorImage;

    Coroutine currentFade;

    bool isMotion;

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        anim = GetComponent<Animator>();
        bttn = GetComponent<ButtonScript>();
        switch (buttonAnimType)
        {
            case ButtonAnimType.ColorAndMotion:
                isColor = true;
                isMotion = true;
                break;
            case ButtonAnimType.ColorOnly:
                isColor = true;
                isMotion = false;
                break;
            case ButtonAnimType.MotionOnly:
                isMotion = true;
                isColor = false;
                break;
            case ButtonAnimType.Nothing:
                isMotion = false;
                isColor = false;
                break;
        }

        if (isMotion)
        {
            // MovingPiece is looked up only when motion is enabled, and its Brownian motion is
            // pointed at itself.
            Transform MyTr = transform.GetChild(0).Find("MovingPiece");
            brown = MyTr.GetComponent<Klak.Motion.BrownianMotion>();
            brown.TargetObj = MyTr;
        }

        // ColorPiece is looked up in every mode, because an action tints its particle from this
        // image even when colour feedback is off. A button without one uses its own image, as
        // ButtonScript does.
        Transform aTr = transform.childCount > 0 ? transform.GetChild(0).Find("ColorPiece") : null;
        colorImage = aTr != null ? aTr.GetComponent<Image>() : GetComponent<Image>();

    }

    public void SetAnimTrigger(Triggers action)
    {
        switch (action)
        {
            case Triggers.Enter:
                if (isColor)
                {
                    anim.SetTrigger("colorEnter");
                    FadeToColor(bttn.couleurHover);
                }
                if (isMotion)
                {
                    anim.SetTrigger("moveEnter");
                }
                break;
            case Triggers.Exit:
                if (isColor)
                {
                    anim.SetTrigger("colorExit");
                    FadeToColor(bttn.couleurDeBase);
                }
                if (isMotion)
                {
                    anim.SetTrigger("moveExit");
                }
                break;
            case Triggers.Action:
                GameObject MyParticule = PoolingManager.Create(GameSystemScript.Instance.MainParticule[(int)SpawnMainParticuleType.ButtonActive], transform.position, Quaternion.identity, Clusters.Particle, false);
                ParticleSystemRenderer colorChange = MyParticule.GetComponentInChildren<ParticleSystemRenderer>();
                // The particle takes the image's colour at this moment, so mid-fade it gets the
                // in-between colour.
                colorChange.material.SetColor("_TintColor", colorImage.color);
                break;
            case Triggers.Nullifier:
                anim.SetTrigger("nullifier");
                break;
        }
    }

    public void FadeToColor(Color c)
    {
        // Stopping the running fade keeps two coroutines from writing the colour at once. The new
        // fade starts from whatever colour was reached.
        if (currentFade != null)
        {
            StopCoroutine(currentFade);
        }

        currentFade = StartCoroutine(FadeCoroutine(c));
    }

    IEnumerator FadeCoroutine(Color c)
    {
        Color startColor = colorImage.color;
        float f = 0;
        while (f < 1)
        {
            // f grows by 2 times deltaTime, so a fade lasts about half a second. At 60 fps that is
            // about 0.033 per frame, or 30 frames, and Color.Lerp clamps any overshoot to exactly
            // c.
            f += 2 * Time.deltaTime;

            colorImage.color = Color.Lerp(startColor, c, f);
            yield return null;
        }
    }

    public void SkipToBaseColor()
    {
        // Jumps to the base colour without fading, and only when colour feedback is on and the
        // image was found.
        if (colorImage != null && isColor)
        {
            colorImage.color = bttn.couleurDeBase;
        }
    }
}
