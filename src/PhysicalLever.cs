/*
 * Fires OnActivation and a lever sound once when the child Axe's local x angle enters 10 to 200
 * degrees. It rearms only after the angle comes back to between 200 and 330 degrees.
 */
using UnityEngine;
using UnityEngine.Events;

public class PhysicalLever : MonoBehaviour
{
    public UnityEvent OnActivation;
    bool active;
    GameObject Axe;

    // Start is called before the first frame update
    void Start()
    {
        Axe = transform.Find("Axe").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            // localEulerAngles reads 0 to 360, so a slight backward tilt reads near 360 and falls
            // outside both ranges.
            if (Axe.transform.localEulerAngles.x > 10)
            {
                if (Axe.transform.localEulerAngles.x < 200)
                {
                    OnActivation.Invoke();
                    AkSoundEngine._PostEvent("Play_SFX_Lever_Pull", gameObject);
                    active = true;
                    return;
                }
            }
        }


        if (active)
        {
            if (Axe.transform.localEulerAngles.x < 330)
            {
                if (Axe.transform.localEulerAngles.x > 200)
                {
                    active = false;
                }
            }
        }
    }
}
