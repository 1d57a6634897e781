/*
 * Returns the player to the main menu when they hold this grabbable object with the secondary
 * button pressed for timeToShake seconds. The child Sprite shakes harder as the countdown runs. At
 * zero it plays a sound and particle, hides the sprite, sets Loading and asks LoadingManager for
 * the menu scene; while Loading is set, all handling stops. When the object is not held and has
 * stayed more than 0.2 units from its parent for over 2 seconds, it is put back.
 */
using NewtonVR;
using UnityEngine;
using UnityEngine.UI;

public class BobbyReturnToMenu : MonoBehaviour
{
    public float timeToShake;
    NVRInteractableItem obj;
    GameObject sp;
    float time;
    Transform origin;
    [HideInInspector] public bool Loading;
    private float respawnTime;

    // Start is called before the first frame update
    void Start()
    {
        obj = GetComponent<NVRInteractableItem>();
        time = timeToShake;

        sp = transform.Find("Sprite").gameObject;
        origin = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        if (!Loading && obj.IsAttached) {
            respawnTime = 0;
            if(obj.AttachedHand.SecondaryButtonPressed) {
                obj.AttachedHand.InputDevice.TriggerHapticPulse(200, NVRButtons.Touchpad);
                time -= Time.deltaTime;
                Vector3 move = new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2));
                // Integer Random.Range excludes the upper bound, so each axis is -1, 0 or 1. The
                // offset grows linearly: with timeToShake 3 and 1 s left, it is 2 * 0.01 = 0.02
                // units per axis.
                sp.transform.localPosition = move * ((timeToShake - time) * 0.01f);
                if (time <= 0) {
                    Loading = true;
                    AkSoundEngine._PostEvent("Play_Sfx_Booby_Pouf", gameObject);
                    PoolingManager.Create(GameSystemScript.Instance.MainParticule[8], transform.position, Quaternion.identity, Clusters.Particle);
                    sp.SetActive(false);
                    LoadingManager.Instance.ChangeScene("_MainMenu");
                }
            }
            else if (timeToShake != time) {
                time = timeToShake;
                sp.transform.localPosition = Vector3.zero;
            }
        }
        else if(!Loading) {
            if (timeToShake != time) {
                time = timeToShake;
                sp.transform.localPosition = Vector3.zero;
            }

            // The respawn timer builds up only while the object is away from its parent, and
            // coming back within 0.2 units resets it.
            if(Vector3.Distance(origin.position, transform.position) > 0.2f) {
                respawnTime += Time.deltaTime;
                if(respawnTime > 2) {
                    ResetPos();
                }
            } else {
                respawnTime = 0;
            }
        }
    }

    private void FixedUpdate() {
        if (!Loading && obj.IsAttached) {
            if(obj.AttachedHand.SecondaryButtonPressed) {
                obj.AttachedHand.InputDevice.TriggerHapticPulse(200, NVRButtons.Touchpad);
            }
        }
    }

    public void ResetPos() {
        respawnTime = 0;
        PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], transform.position, Quaternion.identity, Clusters.Particle);
        PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], origin.position, Quaternion.identity, Clusters.Particle);
        // Placed 0.1 above the origin with both velocities zeroed, so it drops back without
        // carrying momentum.
        transform.position = origin.position + Vector3.up * 0.1f;
        transform.localRotation = Quaternion.identity;
        obj.Rigidbody.velocity = Vector3.zero;
        obj.Rigidbody.angularVelocity = Vector3.zero;
    }
}
