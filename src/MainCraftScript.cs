/*
 * Turns a held VR item through a chain of crafting stages, each taken from a database entry whose
 * step strings describe actions the player must perform. SetCraftable swaps in the model for the
 * new stage, parses every step string with FindOneChallenge and adds one checker method per step
 * to the craftingUpdate delegate chain; FixedUpdate then calls those checkers every physics step.
 * The collision and trigger callbacks fill three CollisionInfo slots and the TwoHanded flag, which
 * the checkers read on the following FixedUpdate before the flags are cleared. A checker that sees
 * its step done calls SetCraftable with the step's next stage name, which rebuilds the chain. A
 * stage whose steps register no checker is reported as a crafted item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NewtonVR;

/// <summary>
/// Drives the crafting of an object: it reads the steps of its current recipe,
/// runs one checker per step every physics frame to see whether the player performs it,
/// and turns the object into the next one when a step is done
/// </summary>

public class MainCraftScript : MonoBehaviour
{
    //general variables for all checkers
    public CraftingUpdate craftingUpdate { get; set; }
    /// <summary>
    /// Checkers are chained with +=, so FixedUpdate invokes them in the order their steps appear in
    /// the stage; that order also fixes which feedback entry each one reads through feedbackStep.
    /// </summary>
    public delegate void CraftingUpdate();
    /// <summary>
    /// Its IsAttached and AttachedHand decide whether most checkers make progress and which hand is
    /// shown hints.
    /// </summary>
    [HideInInspector]    public NVRInteractableItem obj;

    /// <summary>
    /// Day number on which the current stage began; Waiting compares it with the game's day count.
    /// </summary>
    [HideInInspector]    public int DayCreated;
    /// <summary>
    /// When not -1, the next SetCraftable uses this day instead of the current one and then sets it
    /// back to -1, so the override applies to a single stage change.
    /// </summary>
    [HideInInspector]    public int overideDayCreated = -1;
    /// <summary>
    /// Stays true until the first SetCraftable finishes, so setting up the initial stage is not
    /// counted as crafting an item.
    /// </summary>
    [HideInInspector]    public bool justCreated = true;

    /// <summary>
    /// EnableCol is set only by steps that need contact data; TwoHanded is set by OnTriggerStay
    /// when a free hand touches this held object and is cleared at the end of each FixedUpdate.
    /// </summary>
    private bool EnableCol, TwoHanded, initialized;
    /// <summary>
    /// Fixed slots: 0 serves the Collision step, 1 the WIT step and 2 the Scrub step, so a stage
    /// can run one of each at a time.
    /// </summary>
    private CollisionInfo[] ColInfos;
    private string collidedTrigger;
    /// <summary>
    /// steps holds the current stage's raw step strings; SoundFeedback and Particles are indexed by
    /// feedbackStep, one entry per checker.
    /// </summary>
    private string[] steps, SoundFeedback;
    private GameObject[] Particles;
    /// <summary>
    /// SoundPlaying keeps a sound from being posted again on every physics step; ParticlePlaying
    /// limits Scrub particles to one per 0.2 s.
    /// </summary>
    private bool SoundPlaying, ParticlePlaying;
    private Animator anim;
    /// <summary>
    /// Tracks whether the stage's "Trigger" animation is running; contact checkers pause it with
    /// speed 0 and restart it on new contact.
    /// </summary>
    private bool animPlayed;

    //Variables for patern checker
    private Vector2 PrevPadValue, PadValue;
    /// <summary>
    /// Readings from the previous step, so patern measures pad movement rather than pad position.
    /// </summary>
    private Vector2 OHPrevPadValue, OHPadValue;
    /// <summary>
    /// timeRequiredPatern accumulates pad movement and is compared with TimePerOccurence.
    /// </summary>
    private float TimePerOccurence, timeRequiredPatern;
    private int occurenceRequiredPatern;
    private string NextStepPatern;

    //Variables for collision checker
    private float timeRequiredCol, timerCol;
    /// <summary>
    /// timerCol counts down from timeRequiredCol during contact; each time it drops below zero, one
    /// of occurenceRequiredCol occurrences is done.
    /// </summary>
    private int occurenceRequiredCol;
    /// <summary>
    /// If true, the touched resource loses one capacity per occurrence; if false, it loses one once
    /// when the step completes.
    /// </summary>
    private bool CapacityReduced;
    private string NextStepCol;

    //Variables for shake checker
    private Vector3 targetVelocity;
    private float soundTimer = 0f;
    /// <summary>
    /// Seconds of qualifying shaking still needed; it only decreases, so a pause in shaking keeps
    /// the progress made so far.
    /// </summary>
    private float timeRequiredShaking;
    private string NextStepShaking;

    //Variables for wait checker
    private float timer = 10f;
    /// <summary>
    /// timer is a 10 s countdown used instead of game days in arcade and tutorial modes;
    /// occurenceRequiredWait counts days.
    /// </summary>
    private int occurenceRequiredWait;
    private string NextStepWait;

    //Variables for TurnAround checker
    private float MaxDistance;
    /// <summary>
    /// "X", "Y" or "Z" picks the local axis TurnAround tests; any other value makes AxisValue
    /// return 0, so no switch is ever counted.
    /// </summary>
    private string Axis;
    private string targetTagTurn;
    /// <summary>
    /// Side the other hand must reach next; each change of this flag counts as one switch.
    /// </summary>
    private bool GoRight;
    /// <summary>
    /// The hand not holding this object, looked up again by the two-hand checkers on every step.
    /// </summary>
    private NVRHand otherHand;
    private int occurenceRequiredTurn;
    private string NextStepAround;
    /// <summary>
    /// Set to 2 for each TurnAround step so that the first switch plays its sound.
    /// </summary>
    private int Count;

    //Variables for Spawn checker
    private string ObjToSpawn;
    /// <summary>
    /// Number of copies spawn creates, stacked upward.
    /// </summary>
    private int NumberToSpawn;
    private string NextStepSpawn;

    //Variables for Split checker
    private string ObjToSpawnSplit;
    private string NextStepSplit;

    //Variables for WaitInTrigger checker
    private float timeRequiredWIT;
    private string NextStepWIT;
    /// <summary>
    /// Name the collider touched in slot 2 must have for Scrub to count it.
    /// </summary>
    private string TargetTrigger;

    //Variables for Scrub checker
    private float timerScrub, timeRequiredScrub;
    /// <summary>
    /// timerScrub counts down by the scrubbing object's speed, not by time.
    /// </summary>
    private int occurenceRequiredScrub;
    /// <summary>
    /// Minimum speed of the scrubbing object for a step to count.
    /// </summary>
    private float velocityRequired;
    private string NextStepScrub;

    //the type of this gameobject
    public string Type;
    /// <summary>
    /// Database entry for the current stage: model prefab, collider size, resource type, steps and
    /// feedback.
    /// </summary>
    private CraftableObject actualObj;
    /// <summary>
    /// Model instance shown for the current stage, taken from the pool and parented to this object.
    /// </summary>
    public GameObject ActualObject;

    private HighlightManager hiMng;
    private BoxCollider boxCollider;
    private Ressource myRessource;
    /// <summary>
    /// collidedRessource and collidedItem are scratch fields that the callbacks fill just before
    /// CheckCollision reads them.
    /// </summary>
    private Ressource collidedRessource;
    private NVRInteractableItem collidedItem;

    /// <summary>
    /// Reset to 0 each FixedUpdate and increased by every checker, so the nth checker in the chain
    /// reads entry n of SoundFeedback and Particles; with steps Shake then Wait, shaking uses index
    /// 0 and Waiting index 1.
    /// </summary>
    private int feedbackStep;
    //Start, initialize the gameobject
    public void Start()
    {
        // Other code may already have called Initialize before Start; the flag keeps setup from
        // running twice.
        if (!initialized)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        initialized = true;
        myRessource = GetComponent<Ressource>();
        obj = GetComponent<NVRInteractableItem>();
        hiMng = GetComponent<HighlightManager>();
        boxCollider = GetComponent<BoxCollider>();
        // One CollisionInfo per contact slot; all three must exist before any callback or
        // FindOneChallenge touches them.
        ColInfos = new CollisionInfo[3];
        ColInfos[0] = new CollisionInfo();
        ColInfos[1] = new CollisionInfo();
        ColInfos[2] = new CollisionInfo();
        // Building the first stage is deferred to LateStart.
        StartCoroutine(LateStart());
    }

    IEnumerator LateStart()
    {
        // Waits until the next frame before Reset builds the stage.
        yield return 0;
        Reset();
    }
    public void Reset()
    {
        // A Type of "null" leaves the object without a stage and without checkers.
        if (Type != "null")
        {
            SetCraftable(Type);
        }
    }

    //each physics frame runs the active checkers, then clears the collision flags
    //so that they are set again by the collision callbacks
    //once a checker completes its step (SetCraftable), the old recipe's other checkers no longer run
    private void FixedUpdate()
    {
        if (craftingUpdate != null)
        {
            // Delegates are immutable and SetCraftable assigns null and then new combined
            // delegates, so once a checker changes the stage, craftingUpdate no longer refers to
            // this copy and the reference test ends the loop.
            CraftingUpdate checkers = craftingUpdate;
            foreach (CraftingUpdate checker in checkers.GetInvocationList())
            {
                if (!ReferenceEquals(craftingUpdate, checkers))
                    break;
                checker();
            }
        }
        // Unity runs OnCollisionStay and OnTriggerStay after FixedUpdate in each physics step, so
        // clearing here means a slot reads true only if contact was reported during the last step.
        if (EnableCol)
        {
            foreach (CollisionInfo Info in ColInfos)
            {
                Info.Colliding = false;
            }
        }
        // TwoHanded must likewise be renewed by OnTriggerStay on every step.
        TwoHanded = false;
        feedbackStep = 0;
    }

    //this function will create the gameobject that replaces the previous one
    //it will also remove the checker used to check for the the actions made by the player
    //after checking the steps the same fucntion is called to create "recipe"
    public void SetCraftable(string NewName)
    {
        // Flags from the previous stage are cleared before the new steps register; steps that need
        // contact set EnableCol again.
        EnableCol = false;
        SoundPlaying = false;
        animPlayed = false;
        SetObject( NewName);
        // Drops the old checkers before parsing so only the new stage's steps run.
        craftingUpdate = null;

        if (overideDayCreated == -1)
        {
            DayCreated = GameSystemScript.Instance.daysPassed;
        }
        else
        {
            DayCreated = overideDayCreated;
            overideDayCreated = -1;
        }

        // Each step string is comma-separated with the action name first; for example
        // "Wait,2,Next" gives a Wait step of 2 days that leads to stage Next.
        string[][] split = new string[steps.Length][];
        for (int i = 0; i < steps.Length; i++)
        {
            split[i] = steps[i].Split(',');
            FindOneChallenge(split[i]);
        }

        // No registered checker means the stage is final; it is reported once, and never during
        // the object's first setup.
        if(craftingUpdate == null && !justCreated)
        {
            GameSystemScript.Analytics("Craft", NewName);
            AchievementsManager.Instance.AddOneToStat("ITEMS_CRAFTED");
            GameSystemScript.Instance.CraftedItem(NewName);
        }

        justCreated = false;
    }

    private void SetObject(string NewName)
    {
        // The change particle plays only when the stage actually changes, not when the same stage
        // is applied again.
        if (Type != NewName)
        {
            PoolingManager.Create(GameSystemScript.Instance.MainParticule[7], transform.position, Quaternion.identity, Clusters.Particle);
        }
        Type = NewName;
        actualObj = ObjectDatabase.Instance.FindObject(NewName);

        // The old model goes back to its pool only if it is still parented here; a model with
        // another parent is left as it is.
        if (ActualObject.transform.parent == transform)
        {
            PoolingManager.Delete(ActualObject, Clusters.ObjectModels);
        }

        ActualObject = PoolingManager.Create(actualObj.Sprite, transform.position, transform.rotation, Clusters.ObjectModels);
        ActualObject.transform.parent = transform;
        RandomTextureSprite rands = ActualObject.GetComponent<RandomTextureSprite>();
        if(rands != null)
        {
            rands.setSprite();
        }
        anim = ActualObject.GetComponentInChildren<Animator>();
        // Triggers are cleared only on an active animator with a controller and more than one
        // parameter, so a trigger set earlier does not fire on the new model.
        if (anim != null && anim.gameObject.activeSelf)
        {
            if (anim.runtimeAnimatorController != null && anim.parameterCount > 1)
            {
                anim.ResetTrigger("Reset");
                anim.ResetTrigger("Trigger");
            }
        }

        // Highlight, collider size and resource type are updated to match the new stage.
        hiMng.FindHighlight();
        boxCollider.size = actualObj.Collider;
        myRessource.ChangeType(actualObj.Type);

        // SoundFeedback and Particles need at least as many entries as checkers that get
        // registered, since feedbackStep indexes them.
        steps = actualObj.Steps;
        SoundFeedback = actualObj.Feedback;
        Particles = actualObj.ParticleFeedback;

    }
    //this function will find each challenge and set the level of difficulty, it will then
    //create the checker needed
    private void FindOneChallenge(string[] challenge)
    {
        //we look for the name of the Action to be made
        if (challenge[0] == "TouchpadPatern")
        {
            // TouchpadPatern fields: movement per occurrence, number of occurrences, next stage.
            TimePerOccurence = float.Parse(challenge[1]);
            occurenceRequiredPatern = int.Parse(challenge[2]);
            NextStepPatern = challenge[3];
            craftingUpdate += new CraftingUpdate(patern);
        }
        else if (challenge[0] == "Collision")
        {
            // Collision fields: target resource type, seconds of contact per occurrence,
            // occurrences, whether contact must come through a trigger, whether capacity drops per
            // occurrence, next stage.
            EnableCol = true;
            ColInfos[0].WIT = false;
            ColInfos[0].TargetTag = challenge[1];
            timeRequiredCol = float.Parse(challenge[2]);
            occurenceRequiredCol = int.Parse(challenge[3]);
            ColInfos[0].NeedTrigger = bool.Parse(challenge[4]);
            CapacityReduced = bool.Parse(challenge[5]);
            NextStepCol = challenge[6];
            // The timer starts full so that collision can tell from a changed value that contact
            // time has begun to count.
            timerCol = timeRequiredCol;
            craftingUpdate += new CraftingUpdate(collision);
        }
        else if (challenge[0] == "Shake")
        {
            // Shake fields: minimum absolute speed on X, Y and Z, seconds, next stage.
            targetVelocity = new Vector3(float.Parse(challenge[1]), float.Parse(challenge[2]),
                           float.Parse(challenge[3]));
            timeRequiredShaking = float.Parse(challenge[4]);
            NextStepShaking = challenge[5];
            craftingUpdate += new CraftingUpdate(shaking);
        }
        else if (challenge[0] == "Wait")
        {
            // Wait fields: days (or one 10 s countdown in arcade and tutorial modes), next stage.
            occurenceRequiredWait = int.Parse(challenge[1]);
            NextStepWait = challenge[2];
            craftingUpdate += new CraftingUpdate(Waiting);
        }
        else if (challenge[0] == "TurnAround")
        {
            // TurnAround fields: axis, number of side switches, maximum hand distance, resource
            // type the other hand must hold (empty for a bare hand), next stage.
            Axis = challenge[1];
            occurenceRequiredTurn = int.Parse(challenge[2]);
            MaxDistance = float.Parse(challenge[3]);
            targetTagTurn = challenge[4];
            NextStepAround = challenge[5];
            Count = 2;
            craftingUpdate += new CraftingUpdate(TurnAround);
        }
        else if (challenge[0] == "Spawn")
        {
            // Spawn fields: stage name to create, count, next stage; the step needs no player
            // action.
            ObjToSpawn = challenge[1];
            NumberToSpawn = int.Parse(challenge[2]);
            NextStepSpawn = challenge[3];
            craftingUpdate += new CraftingUpdate(spawn);
        }
        else if (challenge[0] == "Split")
        {
            // Split fields: stage name of the part handed to the other hand, next stage of this
            // object.
            ObjToSpawnSplit = challenge[1];
            NextStepSplit = challenge[2];
            craftingUpdate += new CraftingUpdate(Split);
        }
        else if (challenge[0] == "WIT")
        {
            // WIT fields: resource type to stay in contact with, seconds, next stage.
            EnableCol = true;
            ColInfos[1].WIT = true;
            ColInfos[1].TargetTag = challenge[1];
            timeRequiredWIT = float.Parse(challenge[2]);
            NextStepWIT = challenge[3];
            craftingUpdate += new CraftingUpdate(WaitInTrigger);
        }
        else if (challenge[0] == "Scrub")
        {
            // Scrub fields: resource type, collider name, speed total per occurrence, occurrences,
            // minimum speed, next stage.
            EnableCol = true;
            ColInfos[2].WIT = true;
            ColInfos[2].TargetTag = challenge[1];
            TargetTrigger = challenge[2];
            timeRequiredScrub = float.Parse(challenge[3]);
            occurenceRequiredScrub = int.Parse(challenge[4]);
            velocityRequired = float.Parse(challenge[5]);
            NextStepScrub = challenge[6];
            timerScrub = timeRequiredScrub;
            craftingUpdate += new CraftingUpdate(Scrub);
        }
    }

    /// <summary>
    /// Returns the component of a local-space vector named by Axis.
    /// </summary>
    float AxisValue(Vector3 vector)
    {
        if (Axis == "X")
        {
            return vector.x;
        }
        else if (Axis == "Y")
        {
            return vector.y;
        }
        else if (Axis == "Z")
        {
            return vector.z;
        }
        else
        {
            return 0f;
        }
    }

    private void Split()
    {
        // Split needs this object held and, through TwoHanded, the free hand touching it while its
        // hold button is pressed.
        if (obj.IsAttached)
        {
        if (obj.AttachedHand.IsLeft)
        {
            otherHand = GameSystemScript.Instance.rightHand;
        }
        else
        {
            otherHand = GameSystemScript.Instance.leftHand;
        }
        if(otherHand == null)
        {
            return;
        }
            // If crafting is not allowed, the holding hand shows a hint instead.
            if(TwoHanded && !GameSystemScript.Instance.canCraft)
            {
                obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
             }
            else
            {
                if (TwoHanded && otherHand.HoldButtonPressed)
                {
                    if (SoundFeedback[feedbackStep] != string.Empty)
                    {
                        AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);
                    }
                    if(Particles[feedbackStep] != null)
                    {
                        PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
                    }
                    // The hand is saved before SetCraftable so it can grab this object again after
                    // the stage change.
                    NVRHand holdingHand = obj.AttachedHand;

                    SetCraftable(NextStepSplit);

                    // The new part appears at this object's position and is then turned to face
                    // the other hand.
                    GameObject splitPart = PoolingManager.Create(ObjectDatabase.Instance.findUnCompletedObject(ObjToSpawnSplit),
                        transform.position, Quaternion.identity, Clusters.Object);

                    splitPart.transform.position = transform.position;
                    splitPart.transform.rotation = Quaternion.LookRotation(otherHand.transform.position - transform.position, transform.up);

                    // This object moves 0.1 units along its forward axis and then turns to face
                    // away from the new part.
                    transform.position = transform.position + transform.forward * 0.1f;
                    transform.rotation = Quaternion.LookRotation(transform.position - splitPart.transform.position, splitPart.transform.up);
                    // Each hand then takes one piece: the original hand this object, the free hand
                    // the new part.
                    holdingHand.BeginInteraction(obj);
                    otherHand.BeginInteraction(splitPart.GetComponent<NVRInteractableItem>());
                }
            }
        }
        feedbackStep++;
    }

    //Change the direction when being rotated to the right, see if the player has to rotate more
    private void TurnAround()
    {
        if (obj.IsAttached)
        {
        if (obj.AttachedHand.IsLeft)
        {
            otherHand = GameSystemScript.Instance.rightHand;
        }
        else
        {
            otherHand = GameSystemScript.Instance.leftHand;
        }
        if (otherHand == null)
        {
            return;
        }

            // Kept so that a change of GoRight during this step can be detected below.
            bool wasGoingRight = GoRight;
            // Position of the other hand in this object's local space; its sign along Axis shows
            // which side the hand is on.
            Vector3 DistHand = transform.InverseTransformPoint(otherHand.transform.position);
            float Magnitude = Vector3.Distance(otherHand.transform.position, transform.position);
            NVRInteractable WhatIsGrabbed = otherHand.CurrentlyInteracting;

            // With no target type, the other hand must be empty; with a target type, it must hold
            // a Ressource of that type.
            if (targetTagTurn == string.Empty && WhatIsGrabbed == null)
            {
                // A switch needs the hand on the awaited side and within MaxDistance; with Axis
                // "X" and GoRight true, a hand at local x 0.05 sets GoRight to false, and the next
                // switch then needs x below 0.
                if (GoRight && AxisValue(DistHand) > 0f && Magnitude < MaxDistance)
                {
                    GoRight = false;
                }
                else if (!GoRight && AxisValue(DistHand) < 0f && Magnitude < MaxDistance)
                {
                    GoRight = true;
                }
            }
            else if (targetTagTurn != string.Empty && WhatIsGrabbed != null)
            {
                if (WhatIsGrabbed.gameObject.GetComponent<Ressource>() != null)
                {
                    string Name = WhatIsGrabbed.gameObject.GetComponent<Ressource>().Type;

                    if (GoRight && AxisValue(DistHand) > 0f && Magnitude < MaxDistance && Name == targetTagTurn)
                    {
                        GoRight = false;
                    }
                    else if (!GoRight && AxisValue(DistHand) < 0f && Magnitude < MaxDistance && Name == targetTagTurn)
                    {
                        GoRight = true;
                    }
                }
            }

            // Each switch counts as one occurrence if crafting is allowed; otherwise a hint is
            // shown.
            if (wasGoingRight != GoRight)
            {
                if (GameSystemScript.Instance.canCraft)
                {
                    // Count trace: it starts at 2, so the first switch plays the sound and leaves
                    // Count at 1; the second switch fails Count > 1 and raises it to 2; the third
                    // plays again.
                    if (SoundFeedback[feedbackStep] != string.Empty && Count > 1)
                    {
                        AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);
                        Count = 0;
                        SoundPlaying = true;
                    }
                    if (Particles[feedbackStep] != null)
                    {
                        PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
                    }
                    occurenceRequiredTurn--;
                    Count++;
                }
                else
                {
                    obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
                }
            }
            // Stops the looping sound, moves to the next stage, then reduces the capacity of
            // whatever the other hand holds.
            if (occurenceRequiredTurn <= 0)
            {
                if (SoundPlaying)
                {
                    uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
                    AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
                }
                Count = 0;
                SetCraftable(NextStepAround);
                if (WhatIsGrabbed != null && targetTagTurn != "null")
                {
                    WhatIsGrabbed.gameObject.GetComponent<Ressource>().ChangeCapacity(-1);
                }
            }
        } 
        feedbackStep++;
    }
    //this function will check each frame if the held object is shaken fast enough
    //on every axis, and for long enough, to be crafted
    private void shaking()
    {

        bool shaked = false;

        if (obj.IsAttached)
        {
            // All three axes must meet their minimum together, and a target of 0 is met on any
            // speed; with target (2,0,0) and 1.5 s at a 0.02 s step, 75 steps with an absolute X
            // speed of at least 2 are needed.
            if (Mathf.Abs(obj.Rigidbody.velocity.x) >= targetVelocity.x
                && Mathf.Abs(obj.Rigidbody.velocity.y) >= targetVelocity.y
                && Mathf.Abs(obj.Rigidbody.velocity.z) >= targetVelocity.z)
            {
                if (GameSystemScript.Instance.canCraft)
                {
                    timeRequiredShaking -= Time.fixedDeltaTime;
                    shaked = true;
                }
                else
                {
                    obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
                }
            }
            // The sound is posted again at most once every 0.2 s, through DelaySound.
            if (!SoundPlaying && shaked)
            {
                if (SoundFeedback[feedbackStep] != string.Empty)
                {
                    AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);
                }
                SoundPlaying = true;
                StartCoroutine(DelaySound());
            }

            if (timeRequiredShaking <= 0)
            {
                if (Particles[feedbackStep] != null)
                {
                    PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
                }
                SetCraftable(NextStepShaking);
            }
        }
        feedbackStep++;
    }
    /// <summary>
    /// Allows shaking to post its sound again after 0.2 s.
    /// </summary>
    IEnumerator DelaySound()
    {
        yield return new WaitForSeconds(0.2f);
        SoundPlaying = false;
    }
    /// <summary>
    /// Allows Scrub to create a particle again after 0.2 s.
    /// </summary>
    IEnumerator DelayParticle()
    {
        yield return new WaitForSeconds(0.2f);
        ParticlePlaying = false;
    }
    private void patern()
    {
        if (obj.IsAttached)
        {
        if (obj.AttachedHand.IsLeft)
        {
            otherHand = GameSystemScript.Instance.rightHand;
        }
        else
        {
            otherHand = GameSystemScript.Instance.leftHand;
        }
        if (otherHand == null)
        {
            return;
        }

            // Pad movement of both hands since the last step is summed; a total of 0.01 or less is
            // ignored, and movement counts only while TwoHanded holds.
            PadValue = obj.AttachedHand.SecondaryButtonAxis;
            Vector2 PadChange = PadValue - PrevPadValue;
            PrevPadValue = PadValue;

            OHPadValue = otherHand.SecondaryButtonAxis;
            Vector2 OHPadChange = OHPadValue - OHPrevPadValue;
            OHPrevPadValue = OHPadValue;

            float magnitude = OHPadChange.magnitude + PadChange.magnitude;

            if (magnitude > 0.01f && TwoHanded)
            {
                if (GameSystemScript.Instance.canCraft)
                {
                    // For example, TimePerOccurence 1 with 0.3 of movement per step gives totals
                    // of 0.3, 0.6, 0.9 and 1.2, so one occurrence is counted on the fourth step.
                    timeRequiredPatern += magnitude;
                    if (timeRequiredPatern > TimePerOccurence)
                    {
                        occurenceRequiredPatern--;
                        timeRequiredPatern = 0;
                        if (SoundFeedback[feedbackStep] != string.Empty)
                        {
                            AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);
                        }
                        if (Particles[feedbackStep] != null)
                        {
                            PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
                        }
                    }
                }
                else
                {
                    obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
                }
            }

            if (occurenceRequiredPatern <= 0)
            {
                SetCraftable(NextStepPatern);
            }
        }
        feedbackStep++;
    }

    private void collision()
    {
        // Contact counts only while IsColliding is false; IsColliding is set when an occurrence
        // finishes and cleared when contact ends, so each occurrence needs a fresh contact.
        if (ColInfos[0].Colliding && !ColInfos[0].IsColliding)
        {
            if (GameSystemScript.Instance.canCraft)
            {
                timerCol -= Time.fixedDeltaTime;
                if (anim != null && !animPlayed)
                {
                    anim.SetTrigger("Trigger");
                    anim.speed = 1;
                    animPlayed = true;
                }
            }
            else if (obj.IsAttached)
            {
                obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
            }
        }
        else if (!ColInfos[0].Colliding)
        {
            ColInfos[0].IsColliding = false;

            if (anim != null && animPlayed)
            {
                anim.speed = 0;
                animPlayed = false;
            }
        }

        // A timer that differs from its full value shows that contact has already counted down
        // time; the sound then starts once and is stopped below when contact ends.
        if (!SoundPlaying && !(timerCol == timeRequiredCol) && ColInfos[0].Colliding)
        {
            if (SoundFeedback[feedbackStep] != string.Empty)
            {
                AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);

            }
            // Steps shorter than 0.1 s show particles on contact; longer ones show them on
            // completion below.
            if (Particles[feedbackStep] != null && timeRequiredCol < 0.1)
            {
                PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
            }
            SoundPlaying = true;
        }
        else if (!ColInfos[0].Colliding && SoundPlaying && !(timerCol == timeRequiredCol))
        {
            uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
            AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
            SoundPlaying = false;
        }

        // For example, timeRequiredCol 0.5 at 0.02 s per step needs about 26 steps of contact,
        // since the timer must go below zero.
        if (timerCol < 0f)
        {
            occurenceRequiredCol--;
            SoundPlaying = false;
            ColInfos[0].IsColliding = true;
            timerCol = timeRequiredCol;

            if (CapacityReduced)
            {
                ColInfos[0].r.ChangeCapacity(-1);
            }
        }

        if (occurenceRequiredCol <= 0)
        {
            if (Particles[feedbackStep] != null && (timeRequiredCol > 0.1))
            {
                PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
            }
            SetCraftable(NextStepCol);
            // Without per-occurrence reduction, the touched resource loses one capacity once, at
            // the end.
            if (!CapacityReduced)
            {
                ColInfos[0].r.ChangeCapacity(-1);
            }
        }

        feedbackStep++;
    }

    private void spawn()
    {
        // Runs on the first physics step of the stage, placing copies 0.1, 0.2 and so on units
        // above this object, with sound and particle per copy, then moves to the next stage.
        GameObject pfToSpawn = ObjectDatabase.Instance.findUnCompletedObject(ObjToSpawn);

        for (int i = 0; i < NumberToSpawn; i++)
        {
            PoolingManager.Create(pfToSpawn, transform.position + Vector3.up * 0.1f * (i + 1), transform.rotation, Clusters.Object);

            if (SoundFeedback[feedbackStep] != string.Empty)
            {
                AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);

            }
            if (Particles[feedbackStep] != null)
            {
                PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
            }
        }

        SetCraftable(NextStepSpawn);
        feedbackStep++;
    }

    private void WaitInTrigger()
    {
        // Time counts down only while slot 1 reports contact; progress is kept when contact ends.
        if (ColInfos[1].Colliding)
        {
            if (GameSystemScript.Instance.canCraft)
            {
                timeRequiredWIT -= Time.fixedDeltaTime;
                if (anim != null && !animPlayed)
                {
                    // Animation and sound start only if the animator has parameters; both are
                    // paused or stopped below when contact ends.
                    if (anim.parameterCount > 0)
                    {
                        anim.SetTrigger("Trigger");
                        anim.speed = 1;
                        animPlayed = true;
                        if (SoundFeedback[feedbackStep] != string.Empty)
                        {
                            AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);
                        }
                    }
                }
            }
            else if (obj.IsAttached)
            {
                obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
            }
        }
        else if (anim != null && animPlayed)
        {
            anim.speed = 0;
            animPlayed = false;
            uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
            AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
        }
        if (timeRequiredWIT <= 0)
        {
            if (SoundFeedback[feedbackStep] != string.Empty && anim != null)
            {
                uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
                AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
            }
            if (Particles[feedbackStep] != null)
            {
                GameObject particle = PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
                // For these two stage types the particle is parented to this object so it moves
                // with it.
                if (Type == "UncookedCookie" || Type == "UncookedCake")
                {
                    particle.transform.parent = transform;
                }
            }
            // The resource the object stayed in contact with loses one capacity.
            ColInfos[1].r.ChangeCapacity(-1);
            SetCraftable(NextStepWIT);
        }
        feedbackStep++;
    }

    private void Waiting()
    {
        // Arcade and tutorial modes use a 10 s countdown, reset to 10 for the next Wait step.
        if (GameSystemScript.Instance.ArcadeMode || GameSystemScript.Instance.isTutorial)
        {
            timer -= Time.fixedDeltaTime;
            if (timer <= 0f)
            {
                timer = 10f;
                SetCraftable(NextStepWait);
            }

        }
        else if (GameSystemScript.Instance.daysPassed >= DayCreated + occurenceRequiredWait)
        {
            // Otherwise whole game days are needed: a stage created on day 3 with 2 days required
            // completes once daysPassed reaches 5.
            SetCraftable(NextStepWait);
        }

        feedbackStep++;
    }

    private void Scrub()
    {
        bool scrubbing = false;
        // Progress needs slot 2 contact with a rigidbody, the named collider, speed above
        // velocityRequired, and no finished occurrence still waiting for contact to end.
        if (ColInfos[2].Colliding && ColInfos[2].rb != null)
        {
            if (ColInfos[2].rb.velocity.magnitude > velocityRequired && ColInfos[2].colliderName == TargetTrigger && !ColInfos[2].IsColliding)
            {
                if (GameSystemScript.Instance.canCraft)
                {
                    // Progress is reduced by speed rather than time, so faster scrubbing finishes
                    // sooner: with timeRequiredScrub 5 and speed 2.5 per step, the timer reaches 0
                    // after two steps and goes below zero on the third.
                    timerScrub -= ColInfos[2].rb.velocity.magnitude;
                    scrubbing = true;
                }
                else if (obj.IsAttached)
                {
                    obj.AttachedHand.ShowHint(obj.HintTxt, obj.anim);
                }
            }
        }
        else if (!ColInfos[2].Colliding)
        {
            ColInfos[2].IsColliding = false;
        }

        // When timeRequiredScrub is 1 or less, SoundPlaying stays false, so the sound is posted on
        // every scrubbing step and never stopped; above 1, it is posted once and stopped when
        // scrubbing stops.
        if (!SoundPlaying && scrubbing)
        {
            if (SoundFeedback[feedbackStep] != string.Empty)
            {
                AkSoundEngine._PostEvent(SoundFeedback[feedbackStep], gameObject);

            }

            if (Particles[feedbackStep] != null && !ParticlePlaying)
            {
                ParticlePlaying = true;
                StartCoroutine(DelayParticle());
                PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
            }
            if(timeRequiredScrub > 1)
            {
                SoundPlaying = true;
            }
        }
        else if (!scrubbing && SoundPlaying && timeRequiredScrub > 1)
        {
            uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
            AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
            SoundPlaying = false;
        }

        // Finishing an occurrence latches IsColliding, so the next occurrence needs contact to end
        // and begin again.
        if (timerScrub < 0f)
        {
            ColInfos[2].IsColliding = true;
            occurenceRequiredScrub--;
            timerScrub = timeRequiredScrub;
            if(SoundPlaying && timeRequiredScrub > 1)
            {
                uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
                AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
            }
            if(Particles[feedbackStep] != null)
            {
                PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
            }
        }

        if (occurenceRequiredScrub <= 0)
        {
            // IsColliding is cleared so slot 2 starts fresh for the next stage.
            ColInfos[2].IsColliding = false;
            if (SoundPlaying && timeRequiredScrub > 1)
            {
                uint soundId = AkSoundEngine.GetIDFromString(SoundFeedback[feedbackStep]);
                AkSoundEngine._ExecuteActionOnEvent(soundId, AkActionOnEventType.AkActionOnEventType_Stop, gameObject);
            }
            if (Particles[feedbackStep] != null)
            {
                PoolingManager.Create(Particles[feedbackStep], transform.position, transform.rotation);
            }
            ColInfos[2].r.ChangeCapacity(-1);
            SetCraftable(NextStepScrub);
        }
        feedbackStep++;
    }

    /// <summary>
    /// Solid contacts feed only slots that need neither a trigger nor WIT; the scratch fields are
    /// filled per slot just before CheckCollision.
    /// </summary>
    private void OnCollisionStay(Collision col)
    {
        if (EnableCol)
        {
            foreach (CollisionInfo Info in ColInfos)
            {
                if (!Info.NeedTrigger && !Info.WIT)
                {
                    collidedRessource = col.gameObject.GetComponent<Ressource>();
                    collidedItem = col.gameObject.GetComponent<NVRInteractableItem>();
                    CheckCollision(Info, col.collider);
                }
            }
        }
    }
    private void OnTriggerStay(Collider col)
    {
        if (EnableCol)
        {
            // Trigger contacts without a rigidbody are ignored; the resource and item are looked
            // up on the rigidbody's object, so a child collider counts for its body.
            if (col.attachedRigidbody != null)
            {
                foreach (CollisionInfo Info in ColInfos)
                {
                    if (Info.NeedTrigger || Info.WIT)
                    {
                        collidedRessource = col.attachedRigidbody.gameObject.GetComponent<Ressource>();
                        collidedItem = col.attachedRigidbody.gameObject.GetComponent<NVRInteractableItem>();
                        CheckCollision(Info, col);
                    }
                }
            }
        }
        // Independent of EnableCol: a hand that holds nothing, touching this trigger while this
        // object is held, marks the step as two-handed.
        NVRHand hand = col.transform.GetComponent<NVRHand>();
        if (hand != null && !hand.IsInteracting && obj.IsAttached)
        {
            TwoHanded = true;
        }
    }

    /// <summary>
    /// Marks a slot as in contact when the touched resource has the slot's TargetTag and, for a
    /// plain Collision slot, one of the two objects is held.
    /// </summary>
    private void CheckCollision(CollisionInfo Info, Collider col)
    {
        //if the object collided with the tag wanted
        if (collidedRessource != null && collidedRessource.Type == Info.TargetTag)
        {
            //for a plain collision, either this object or the collided one must be held;
            //for a wait-in-trigger or scrub check, any contact counts
            if (((obj.IsAttached || (collidedItem != null && collidedItem.IsAttached))
                && !Info.WIT) || (Info.WIT))
            {
                // Records the resource whose capacity the checkers reduce, the touched collider's
                // name that Scrub matches, and the item's rigidbody whose speed Scrub reads.
                Info.Colliding = true;
                Info.r = collidedRessource;
                Info.colliderName = col.name;
                if (collidedItem != null)
                {
                    Info.rb = collidedItem.Rigidbody;
                }
            }
        }
    }

}
