/*
 * Shreds a save file dropped into it. The entering save object is hidden and its data is copied
 * onto a dummy file. Once deletion is launched, FixedUpdate shakes the sprite and plays particles
 * and sound, and after timeToDestroy seconds it deletes the save on disk and destroys its object.
 * Grabbing the shredder while it holds a save hands the save back to the hand, and a short freeze
 * stops it from being taken in again at once. The loaded flag marks a save inside; active marks a
 * requested deletion and is cleared whenever nothing is loaded.
 */
using UnityEngine;
using System.Collections;
using NewtonVR;

public class SaveDestroyer : NVRInteractable
{
    /// <summary>
    /// Seconds of shredding before the save is deleted; the animation speed is scaled from it.
    /// </summary>
    [SerializeField]
    float timeToDestroy = 5;
    /// <summary>
    /// Length of the destroy animation at speed 1. With both values at 5 the speed is 1;
    /// timeToDestroy 10 would give 0.5.
    /// </summary>
    float timeToDestroyAnim = 5;

    public float MovementRange;
    public float AngleRange;
    private Animator anim;
    private float timer;
    GameObject sprite;
    GameObject saveToDestroy;
    int saveIDtoDestroy;

    ParticleSystem particule;
    public PhysicalSaveLoader dummyFile;
    HighlightManager HL;

    bool active;
    bool loaded;
    bool freeze;

    //Sound
    uint playEvent;
    uint stopEvent;
    uint pressEvent;

    /// <summary>
    /// The dummy file is switched on only while base.Start runs, then hidden until a save needs to
    /// be copied onto it.
    /// </summary>
    protected override void Start()
    {
        //Setup Dummy phantom file
        dummyFile.gameObject.SetActive(true);
        base.Start();
        dummyFile.gameObject.SetActive(false);

        //Déclaration des variables
        sprite = transform.Find("Graph").gameObject;
        particule = GetComponentInChildren<ParticleSystem>();
        anim = GetComponent<Animator>();
        HL = GetComponent<HighlightManager>();
        anim.SetTrigger("Reset");
        anim.speed = timeToDestroyAnim / timeToDestroy;
        particule.Stop();

        //Son
        playEvent = AkSoundEngine.GetIDFromString("Play_SFX_Paper_Shredder_on");
        stopEvent = AkSoundEngine.GetIDFromString("Play_SFX_Paper_Shredder_Off");
        pressEvent = AkSoundEngine.GetIDFromString("Play_Sfx_Papershredder_on");

        // The shredder can be touched but not attached, and its physics are left unchanged on
        // release.
        CanAttach = false;
        DisableKinematicOnAttach = false;
        EnableKinematicOnDetach = false;
        EnableGravityOnDetach = false;


    }

    public void buttonFeedback()
    {
        AkSoundEngine._PostEvent(pressEvent, gameObject);
    }

    private void FixedUpdate()
    {
        if (active && loaded)
        {
            //Lancer la particule
            if (!particule.isEmitting)
            {
                AkSoundEngine._PostEvent(playEvent, gameObject);
                particule.Play();
                anim.SetTrigger("Destroy");
            }

            //Trembler le sprite du sac à destruction
            Vector3 shake = new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2));
            // Integer Random.Range excludes 2, so each axis of shake is -1, 0 or 1, then scaled by
            // MovementRange and AngleRange.
            sprite.transform.localPosition = shake * MovementRange;
            sprite.transform.localEulerAngles = shake * AngleRange;

            //Tuer la sauvegarde une fois le temps dépassé
            timer += Time.fixedDeltaTime;

            // After deletion loaded is false, so the next FixedUpdate takes the else branch: it
            // stops sound and particles and resets the timer and sprite.
            if (timer >= timeToDestroy)
            {
                loaded = false;
                PreloadingManagerCommon.Instance.DeleteSaveFile(saveIDtoDestroy);
                Destroy(saveToDestroy);
            }

        }
        else
        {
            //si la sauvegarde n'existe plus mais que la particule est activée
            if (particule.isEmitting)
            {
                // Stops the looping play sound before posting the off sound.
                AkSoundEngine._ExecuteActionOnEvent(playEvent, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
                AkSoundEngine._PostEvent(stopEvent, gameObject);
                timer = 0;
                particule.Stop();
                anim.SetTrigger("Reset");
                sprite.transform.localPosition = Vector3.zero;
                sprite.transform.localEulerAngles = Vector3.zero;
            }

            //si elle n'existe toujours pas
            active = false;
        }
    }

    /// <summary>
    /// Lance la destruction de la sauvegarde
    /// </summary>
    public void LaunchDelete()
    {
        // Takes effect only if a save is loaded; otherwise the next FixedUpdate clears active
        // again.
        active = true;
    }

    public override void UpdateColliders()
    {
        Colliders = GetComponentsInChildren<Collider>();
        NVRInteractables.Register(this, Colliders);
    }

    void OnTriggerEnter(Collider other)
    {
        //Récupérer la sauvegarde
        PhysicalSaveLoader save = other.GetComponent<PhysicalSaveLoader>();
        // A save is taken only when none is held and the half-second freeze after pulling one out
        // has ended.
        if (!freeze && !loaded && save != null)
        {

            //Mettre a jour la sauvegarde pour la garder comme dummy
            saveIDtoDestroy = save.saveID;
            // Copies the save's shown data onto the dummy file, so the displayed file matches the
            // hidden one.
            dummyFile.SetupPhysicalFile(save.dateTimeData.text, save.convictNameData.text, save.daysPassedData.text, save.cashData.text, (int)save.tierData.x, (int)save.tierData.y, save.Sandbox, save.PrisonId, true);

            //Mettre la sauvegarde dans le sac dans le bon sens
            save.transform.rotation = Quaternion.Euler(-90, 0, 0);
            // A fixed pose above the bag, so the save reappears there when taken back out.
            save.transform.position = transform.position + new Vector3(0.146f, 0.4043f, 0);

            //Cacher la sauvegarde
            save.gameObject.SetActive(false);
            saveToDestroy = save.gameObject;

            //Afficher le sprite de la sauvegarde dans le sac
            anim.SetTrigger("Set");

            loaded = true;
        }

    }

    public override void HoveringUpdate(NVRHand hand, float forTime)
    {
        base.HoveringUpdate(hand, forTime);
        // Highlights only while a save is held.
        if (saveToDestroy != null && loaded)
        {
            HL.show();
        }

    }
    public override void BeginInteraction(NVRHand hand)
    {
        base.BeginInteraction(hand);

        //Rien dans le sac : relacher la broyeuse
        if (!loaded)
        {
            // With nothing held, the grab ends at once.
            EndInteraction();
            return;
        }

        //Sortir la sauvegarde du sac
        saveToDestroy.SetActive(true);
        // The reactivated save is handed to the grabbing hand in place of the shredder.
        hand.BeginInteraction(saveToDestroy.GetComponent<NVRInteractableItem>());

        //Cacher le sprite
        anim.SetTrigger("Reset");
        loaded = false;

        //Relacher l'objet
        StartCoroutine(Freeze());
        EndInteraction();
    }

    /// <summary>
    /// Blocks OnTriggerEnter for half a second so the save just pulled out does not drop straight
    /// back in.
    /// </summary>
    IEnumerator Freeze()
    {
        freeze = true;
        yield return new WaitForSeconds(0.5f);
        freeze = false;
    }

    /// <summary>
    /// Stops the looping sound so it does not outlive the object.
    /// </summary>
    protected override void OnDestroy()
    {
        AkSoundEngine._ExecuteActionOnEvent(playEvent, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
        base.OnDestroy();
    }
}
