/*
 * Sends the player to the main menu when they hold the secondary button on this grabbable object
 * for timeToShake seconds. During that time the child Sprite jitters with growing amplitude. At
 * zero it plays a sound, spawns and plays a new poofParticle instance, hides the sprite and asks
 * LoadingManager for the menu. Releasing the button or the object restores the countdown and
 * re-centres the sprite. Nothing is handled while Loading is set, and FixedUpdate repeats the
 * haptic pulse on physics steps while the button is held.
 */
using NewtonVR;
using UnityEngine;

namespace Jalvafen
{
    public class BobbyRTMNoPooling : MonoBehaviour
    {
        public float timeToShake;
        NVRInteractableItem obj;
        GameObject sp;
        float time;
        public GameObject poofParticle;

        [HideInInspector] public bool Loading;

        private float respawnTime;

        // Start is called before the first frame update
        void Start()
        {
            obj = GetComponent<NVRInteractableItem>();
            time = timeToShake;

            sp = transform.Find("Sprite").gameObject;
        }

        // Update is called once per frame
        void Update()
        {
            if (!Loading && obj.IsAttached)
            {
                if (obj.AttachedHand.SecondaryButtonPressed)
                {
                    obj.AttachedHand.InputDevice.TriggerHapticPulse(200, NVRButtons.Touchpad);
                    time -= Time.deltaTime;
                    Vector3 move = new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2));
                    // Each axis is -1, 0 or 1, scaled by the elapsed shake time in hundredths; 0.5
                    // s in gives 0.005 units.
                    sp.transform.localPosition = move * ((timeToShake - time) * 0.01f);
                    if (time <= 0)
                    {
                        Loading = true;
                        AkSoundEngine._PostEvent("Play_Sfx_Booby_Pouf", gameObject);
                        Instantiate(poofParticle, transform.position, Quaternion.identity).GetComponent<ParticleSystem>().Play();
                        sp.SetActive(false);
                        LoadingManager.Instance.ChangeScene("_MainMenu");
                    }
                }
                else if (timeToShake != time)
                {
                    time = timeToShake;
                    sp.transform.localPosition = Vector3.zero;
                }
            }
            else if (!Loading && timeToShake != time)
            {
                time = timeToShake;
                sp.transform.localPosition = Vector3.zero;
            }
        }

        private void FixedUpdate()
        {
            if (!Loading && obj.IsAttached)
            {
                if (obj.AttachedHand.SecondaryButtonPressed)
                {
                    obj.AttachedHand.InputDevice.TriggerHapticPulse(200, NVRButtons.Touchpad);
                }
            }
        }
    }
}
