/*
 * A grabbable character that starts the first game load when squeezed. While it is held with the
 * secondary button down, it shows Fear, counts down from timeToShake, shakes its sprite harder as
 * time runs out and sends haptic pulses. At zero it plays a puff, leaves the hand, calls
 * MenuManager.FirstLoad and disables itself. If it is dropped more than 0.2 units from its parent
 * for over two seconds, it is put back.
 */
using UnityEngine;
using UnityToolbag;
using NewtonVR;

public class BobbyFirstLaunch : MonoBehaviour
{
    public float timeToShake;

    public ParticleSystem[] particules;

    public ParticleSystem particle;

    NVRInteractableItem obj;

    Animator anim;

    BobbyState state;

    GameObject sp;

    /// <summary>
    /// Squeeze countdown. LookForReset refills it to timeToShake whenever the character is not in
    /// Fear.
    /// </summary>
    float time;

    /// <summary>
    /// Set when the load starts, which stops the haptics and keeps the load sequence from
    /// repeating.
    /// </summary>
    bool loading;

    float respawnTime;

    Transform origin;

    // Use this for initialization
    void Start ()
    {
        obj = GetComponent<NVRInteractableItem>();
        anim = GetComponentInChildren<Animator>();
        sp = transform.Find("Sprite").gameObject;
        state = BobbyState.Idle;
        origin = transform.parent;
    }

    // Update is called once per frame
    void Update ()
    {
        AnimationManagement();
        LookForReset();

        // respawnTime grows only while the item is loose, no menu load runs and it is away from
        // its parent. Any other frame resets it to zero.
        if (!obj.IsAttached && !MenuManager.Instance.loading && Vector3.Distance(origin.position, transform.position) > 0.2f)
        {
            respawnTime += Time.deltaTime;
            if (respawnTime > 2f)
            {
                ResetPos();
            }
        }
        else
        {
            respawnTime = 0f;
        }
    }

    void FixedUpdate()
    {
        if (!loading && obj.IsAttached)
        {
            if (obj.AttachedHand.SecondaryButtonPressed)           
            {
                obj.AttachedHand.InputDevice.TriggerHapticPulse(200, NVRButtons.Touchpad);
            }
        }
    }

    public void ResetPos()
    {
        respawnTime = 0f;
        particules[0].transform.position = transform.position;
        particules[0].Play();
        // particules needs at least two entries: index 0 plays at the old spot and index 1 at the
        // new one, 0.1 units above the origin.
        transform.position = origin.position + Vector3.up * 0.1f;
        transform.localRotation = Quaternion.identity;
        obj.Rigidbody.velocity = Vector3.zero;
        obj.Rigidbody.angularVelocity = Vector3.zero;
        particules[1].transform.position = transform.position;
        particules[1].Play();
    }

    void LookForReset()
    {
        // The inequality test makes the refill run once after the squeeze ends instead of every
        // frame, and it also recentres the sprite.
        if (!loading && state != BobbyState.Fear && timeToShake != time)
        {
            time = timeToShake;
            sp.transform.localPosition = Vector3.zero;
        }
    }

    void AnimationManagement()
    {
        if (obj.IsAttached)
        {
            if (obj.AttachedHand.SecondaryButtonPressed)
            {
                if (state != BobbyState.Fear)
                {
                    anim.SetTrigger("Fear");
                    state = BobbyState.Fear;
                }

                time -= Time.deltaTime;
                Vector3 random = new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2));
                // The shake grows with squeeze time. With timeToShake 3 and time 1, each axis
                // moves by -0.02, 0 or 0.02.
                sp.transform.localPosition = random * ((timeToShake - time) * 0.01f);

                if (time <= 0)
                {
                    if (!loading)
                    {
                        loading = true;
                        AkSoundEngine._PostEvent("Play_Sfx_Booby_Pouf", gameObject);
                        particle.Play();
                        particle.transform.position = transform.position;
                        obj.AttachedHand.EndInteraction(obj);
                        MenuManager.Instance.FirstLoad();
                        gameObject.SetActive(false);
                    }

                }
            }
            else
            {
                if (state != BobbyState.Happy)
                {
                    anim.SetTrigger("Happy");
                    state = BobbyState.Happy;
                }
            }
        }
        else
        {
            if (state != BobbyState.Idle)
            {
                anim.SetTrigger("Idle");
                state = BobbyState.Idle;
            }
        }
    }
}
