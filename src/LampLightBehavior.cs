/*
 * Light switch for a lamp part attached to a Meuble. Trigger toggles the Sprite child and plays
 * the switch sound. Each frame, the light is forced off while the parent Meuble is a box.
 */
using UnityEngine;

public class LampLightBehavior : MonoBehaviour {

    private GameObject Light;
    private Meuble mbl;

    private uint soundEvent;

    // Use this for initialization
    private void Awake () {
        Light = transform.Find("Sprite").gameObject;
        mbl = transform.parent.GetComponent<Meuble>();

        soundEvent = AkSoundEngine.GetIDFromString("Play_Sfx_Tool_Light_On"); 
    }

    void Update()
    {
        if(mbl.isBox && Light.activeSelf)
        {
            Light.SetActive(false);
        }
    }

    public void Trigger ()
    {
        Light.SetActive(!Light.activeSelf);
        AkSoundEngine._PostEvent(soundEvent, gameObject);
    }
}
