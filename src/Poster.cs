/*
 * Poster piece: the seed picks a texture instead of a colour, and only the Sprite renderers show
 * it. Snapping follows Meuble, except that the hand's roll is kept as the z rotation, so the
 * poster tilts with the wrist.
 */
using UnityEngine;

public class Poster : Meuble
{
    public Texture2D[] posterBank;
    [HideInInspector] public Texture2D poster;
    private float z;

    /// <summary>
    /// Example: seed 7 with a bank of three posters picks index 1.
    /// </summary>
    public override void LoadColor(uint seed)
    {
        poster = posterBank[seed % posterBank.Length];
    }

    /// <summary>
    /// Only renderers whose own object is named Sprite take the texture.
    /// </summary>
    public override void setCoreColor(Renderer[] renderers)
    {
        foreach (Renderer rend in renderers)
        {
            if (rend.transform.name == "Sprite")
            {
                rend.material.mainTexture = poster;
            }
        }
    }

    public override void checkSnapping()
    {
        if (TestRaycast())
        {
            if (!isRight)
            {
                HL.ShowGreenHl();
                isRight = true;
            }

            y = BaseY;

            if (TagToSnap != string.Empty)
            {
                if (_hit.normal.x < -0.5f)
                {
                    y += 90;
                }
                else if (_hit.normal.x > 0.5f)
                {
                    y -= 90;
                }
                else if (_hit.normal.z > 0.5f)
                {
                    y += 180;
                }
            }
            else
            {
                y += obj.AttachedHand.transform.eulerAngles.y;
            }

            // The hand's roll in degrees, passed to the preview as its third angle.
            z = obj.AttachedHand.transform.eulerAngles.z;

            HL.MoveGHL(feedbackPos, y, z);
        }
        else if (isRight)
        {
            HL.HideGreenHl();
            isRight = false;
        }
    }

    public override void Snap()
    {
        if (TestRaycast())
        {
            y = BaseY;

            if (TagToSnap != string.Empty)
            {
                if (_hit.normal.x < -0.5f)
                {
                    y += 90;
                }
                else if (_hit.normal.x > 0.5f)
                {
                    y -= 90;
                }
                else if (_hit.normal.z > 0.5f)
                {
                    y += 180;
                }
            }
            else
            {
                y += obj.AttachedHand.transform.eulerAngles.y;
            }

            // The same roll as the preview, applied as the z angle of the placed rotation.
            z = obj.AttachedHand.transform.eulerAngles.z;

            wantToSnap = false;
            obj.AttachedHand.EndInteraction(obj);
            AkSoundEngine._PostEvent(AudioFeedback, gameObject);

            SetToMeuble(feedbackPos, Quaternion.Euler(new Vector3(0, y, z)));
        }
    }
}
