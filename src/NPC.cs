/*
 * Base behaviour for a spawned character. It holds the NavMesh agent through PathfindingAgent,
 * attaches a pooled visual model, and posts voice lines at intervals. Awake and OnDisable zero the
 * area mask and switch the agent off; Setup, also reached through Reset, switches it on with the
 * prison area mask and warps it onto the mesh. Each ApplyType overload copies speed and name from
 * an info record and parents a spawned model under the child named Model. Update alternates
 * between a waiting phase in TalkDelay and a talking phase that posts cues from GetAudioCue, and
 * PonctualAction plays a one-off cue and restarts the wait.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPC : SpawnableObject
{
    public string NPCname;
    public float moveSpeed;
    /// <summary>
    /// PathNode sets this on the first Entrance or Shortcut pass, and an Entrance pass while it is
    /// set returns the NPC to CrowdManager. Setup clears it.
    /// </summary>
    public bool hasEntered;
    [HideInInspector]
    public bool talking;
    [HideInInspector]
    public string soundEvent;

    public GameObject model;

    public PathfindingAgent pathfinding;

    public CharacterAnimator chanim;
    public CharacterRandomizer chaRand;

    /// <summary>
    /// Voice key that selects the cue table in GetAudioCue, for example as set by RandomVoice. A
    /// key with no table yields no cue.
    /// </summary>
    public string eventIDModifier;

    /// <summary>
    /// Length in seconds of the cue last chosen, written by GetAudioCue as a side effect and passed
    /// to the animator's talking state. It is only meaningful after a GetAudioCue call.
    /// </summary>
    protected float currentAudioCueLength;
    /// <summary>
    /// Counts down in both phases: while waiting it times the switch to talking, and while talking
    /// it times the gap between cues.
    /// </summary>
    protected float talkTimer;

    [HideInInspector]
    public TalkStatus currentStatus;

    /// <summary>
    /// Proxies the NavMesh agent's area mask. Setup treats 0, meaning no areas, as the signal not
    /// to warp.
    /// </summary>
    public int customAreaMask
    {
        get { return pathfinding.agent.areaMask; }

        set { pathfinding.agent.areaMask = value; }
    }

    private void Awake()
    {
        pathfinding = GetComponent<PathfindingAgent>();
        // The agent reference is filled in here, so PathfindingAgent members that use agent depend
        // on this Awake having run.
        pathfinding.agent = GetComponent<NavMeshAgent>();

        // Until Setup runs, the agent has no walkable areas and stays disabled.
        customAreaMask = 0;
        pathfinding.agent.enabled = false;
    }

    private void OnDisable()
    {
        // Puts the object back into the same state as Awake, so the next Setup starts from a
        // disabled agent.
        customAreaMask = 0;
        pathfinding.agent.enabled = false;
    }

    public virtual void Initialize()
    {
    }

    public override void Reset()
    {
        Setup();
    }

    /// <summary>
    /// Returns the model to the NPCModels pool and clears the reference, so a second call does
    /// nothing.
    /// </summary>
    public void killModel()
    {
        if (model == null)
            return;

        PoolingManager.Delete(model, Clusters.NPCModels);
        model = null;
    }

    public virtual void Setup()
    {
        hasEntered = false;

        // The mask is set before the agent is enabled. Warp runs only when the prison area is
        // nonzero, and it snaps the agent onto the mesh at its current position.
        customAreaMask = CrowdManager.GetPrisonArea();

        pathfinding.agent.enabled = true;

        if (customAreaMask != 0)
        {
            pathfinding.agent.Warp(transform.position);
        }
    }

    /// <summary>
    /// The model is parented under the child named Model and reset to local zero and identity
    /// rotation. chanim and chaRand are then looked up in the model's children, so Update and
    /// PonctualAction use the new model's animator.
    /// </summary>
    public void ApplyType(NPCInfo info)
    {
        moveSpeed = info.moveSpeed;
        NPCname = info.name;
        model = NPCSpawnerManager.Instance.SpawnModel(info.model);
        model.transform.SetParent(transform.Find("Model"));
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        chanim = model.GetComponentInChildren<CharacterAnimator>();
        chaRand = model.GetComponentInChildren<CharacterRandomizer>();
    }

    /// <summary>
    /// Same steps as the NPCInfo overload, but virtual so subclasses can extend them.
    /// </summary>
    public virtual void ApplyType(DudeInfo info)
    {
        moveSpeed = info.moveSpeed;
        NPCname = info.name;
        model = NPCSpawnerManager.Instance.SpawnModel(info.model);
        model.transform.SetParent(transform.Find("Model"));
        model.transform.localPosition = new Vector3(0, 0, 0);
        model.transform.localRotation = Quaternion.identity;
        chanim = model.GetComponentInChildren<CharacterAnimator>();
        chaRand = model.GetComponentInChildren<CharacterRandomizer>();
    }

    /// <summary>
    /// Same steps as the NPCInfo overload, for GardeInfo records.
    /// </summary>
    public virtual void ApplyType(GardeInfo info)
    {
        moveSpeed = info.moveSpeed;
        NPCname = info.name;
        model = NPCSpawnerManager.Instance.SpawnModel(info.model);
        model.transform.SetParent(transform.Find("Model"));
        model.transform.localPosition = new Vector3(0, 0, 0);
        model.transform.localRotation = Quaternion.identity;
        chanim = model.GetComponentInChildren<CharacterAnimator>();
        chaRand = model.GetComponentInChildren<CharacterRandomizer>();
    }

    /// <summary>
    /// Outside the tutorial, a talking NPC plays a cue for currentStatus each time talkTimer
    /// expires. In the tutorial, or while not talking, it runs TalkDelay instead, so in the
    /// tutorial the delay keeps cycling without any sound.
    /// </summary>
    protected virtual void Update()
    {
        if (talking && !GameSystemScript.Instance.isTutorial)
        {
            talkTimer -= Time.deltaTime;
            if (talkTimer <= 0.0f)
            {
                // With one float argument the float overload is used, so the next gap is any value
                // from 10 to 15 seconds.
                talkTimer = Random.Range(10, 15.0f);

                soundEvent = GetAudioCue(currentStatus);

                // A null result means there is no line for this voice and status, so nothing is
                // posted or animated.
                if (soundEvent != null && soundEvent.Length > 0)
                {
                    AkSoundEngine._PostEvent(soundEvent, gameObject);
                    // The animator receives the length that GetAudioCue stored a line earlier.
                    chanim.SetTalkingState(currentAudioCueLength);
                }
            }
        }
        else
        {
            TalkDelay();
        }
    }

    /// <summary>
    /// Waiting phase. When the timer runs out it switches talking on and sets a 5–10 s wait before
    /// the first cue. It never switches talking off.
    /// </summary>
    protected void TalkDelay()
    {
        talkTimer -= Time.deltaTime;
        if (talkTimer <= 0.0f)
        {
            talking = true;
            talkTimer = Random.Range(5.0f, 10.0f);
        }
    }

    /// <summary>
    /// Men get one of four voice keys with equal odds, since integer Random.Range(0, 4) returns 0
    /// to 3. Any other gender gets one of two keys at about even odds.
    /// </summary>
    protected void RandomVoice(Gender genre)
    {
        if (genre == Gender.Man)
        {
            switch (Random.Range(0, 4))
            {
                case 0:
                    {
                        eventIDModifier = "Guard01";
                    }
                    break;
                case 1:
                    {
                        eventIDModifier = "Guard02";
                    }
                    break;
                case 2:
                    {
                        eventIDModifier = "Guard03";
                    }
                    break;
                case 3:
                    {
                        eventIDModifier = "Guard04";
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (Random.value > 0.5f)
            {
                eventIDModifier = "GuardWomen05";
            }
            else
            {
                eventIDModifier = "GuardWomen06";
            }
        }
    }

    public virtual void GoToEntrance()
    {
        // nextNode is set as well as the destination. Entrance nodes act on any NPC, but other
        // nodes act only when they are the NPC's nextNode.
        pathfinding.nextNode = PathsManager.Instance.entrance.GetComponent<PathNode>();
        pathfinding.GoTo(pathfinding.nextNode.transform.position);
    }

    public void GoToJailCell()
    {
        // The cell node's trigger ignores the NPC unless nextNode is that node, so this assignment
        // is required for JailCellAction to fire.
        pathfinding.nextNode = PathsManager.Instance.jailCell.GetComponent<PathNode>();
        pathfinding.GoTo(pathfinding.nextNode.transform.position);
    }

    /// <summary>
    /// Builds the name as Play_VO_, then the voice key, then _Status_, then the length, then sec,
    /// and stores that length in currentAudioCueLength. Coughing returns one shared cue of 2 s
    /// whatever the voice. Unknown keys and statuses without a case return null. For example, with
    /// Guard02 and Mad, seconds rolls 1 or 2; with 1 the result is Play_VO_Guard02_Mad_1sec and the
    /// length is 1.
    /// </summary>
    public virtual string GetAudioCue(TalkStatus sayingWhat)
    {
        string eventID = string.Empty;
        int seconds = 1000;

        if (sayingWhat == TalkStatus.Coughing)
        {
            currentAudioCueLength = 2.0f;
            return "Play_Vo_RandomGuardMen_Cough";
        }

        switch (eventIDModifier)
        {
            case "Guard01":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Mad:
                            eventID = "Play_VO_" + eventIDModifier + "_Mad_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Mumbling:
                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Welcome:
                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
            case "Guard02":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Mad:
                            // The integer overload's maximum is exclusive, so this gives 1 or 2
                            // seconds, matching the recorded variants.
                            seconds = Random.Range(1, 3);

                            eventID = "Play_VO_" + eventIDModifier + "_Mad_" + seconds.ToString() + "sec";
                            currentAudioCueLength = seconds;

                            return eventID;
                        case TalkStatus.Mumbling:
                            seconds = Random.Range(1, 3);

                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_" + seconds.ToString() + "sec";
                            currentAudioCueLength = seconds;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Welcome:
                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
            case "Guard03":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Mad:
                            eventID = "Play_VO_" + eventIDModifier + "_Mad_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Mumbling:
                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Welcome:
                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
            case "Guard04":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Mad:
                            eventID = "Play_VO_" + eventIDModifier + "_Mad_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Mumbling:
                            // Integer range with an exclusive maximum, so 2 or 3 seconds.
                            seconds = Random.Range(2, 4);

                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_" + seconds.ToString() + "sec";
                            currentAudioCueLength = seconds;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Welcome:
                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
            case "GuardWomen05":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Mad:
                            eventID = "Play_VO_" + eventIDModifier + "_Mad_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Mumbling:
                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Welcome:
                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
            case "GuardWomen06":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Mad:
                            eventID = "Play_VO_" + eventIDModifier + "_Mad_2sec";
                            currentAudioCueLength = 2.0f;

                            return eventID;
                        case TalkStatus.Mumbling:
                            seconds = Random.Range(1, 3);

                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_" + seconds.ToString() + "sec";
                            currentAudioCueLength = seconds;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Welcome:
                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
            // Merch has no Mad line but answers Buying, which reuses its Surprise cue.
            case "Merch":
                {
                    switch (sayingWhat)
                    {
                        case TalkStatus.Welcome:
                            seconds = Random.Range(1, 3);

                            eventID = "Play_VO_" + eventIDModifier + "_Salutation_" + seconds.ToString() + "sec";
                            currentAudioCueLength = seconds;

                            return eventID;
                        case TalkStatus.Mumbling:
                            seconds = Random.Range(2, 4);

                            eventID = "Play_VO_" + eventIDModifier + "_Mumble_" + seconds.ToString() + "sec";
                            currentAudioCueLength = seconds;

                            return eventID;
                        case TalkStatus.Surprise:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;
                        case TalkStatus.Buying:
                            eventID = "Play_VO_" + eventIDModifier + "_Surprise_1sec";
                            currentAudioCueLength = 1.0f;

                            return eventID;

                        default:
                            return null;
                    }
                }
        }

        return null;
    }

    /// <summary>
    /// Plays one cue immediately, outside the Update rhythm. Afterwards talking is cleared and
    /// talkTimer is set to waitTime, so the next automatic cue waits waitTime plus TalkDelay's 5–10
    /// s, which is 10–15 s with the default of 5.
    /// </summary>
    public virtual void PonctualAction(TalkStatus action, float waitTime = 5.0f)
    {
        // GetAudioCue has to run before the switch because it sets currentAudioCueLength, which
        // the branches below use.
        soundEvent = GetAudioCue(action);
        AkSoundEngine._PostEvent(soundEvent, gameObject);

        switch(action)
        {
            case TalkStatus.Coughing:
                {
                    // A cough fires an animation trigger instead of a talking state.
                    chanim.SetAnimTrigger("cough");
                }
                break;
            case TalkStatus.Whistling:
                {
                    // Whistling passes true so the animator treats it differently from speech.
                    chanim.SetTalkingState(currentAudioCueLength, true);
                }
                break;
            default:
                {
                    chanim.SetTalkingState(currentAudioCueLength);
                }
                break;
        }

        talking = false;
        talkTimer = waitTime;
    }

    public virtual void FootStepAudio()
    { }

    public virtual void JailCellAction(Transform pos)
    {
    }
}
