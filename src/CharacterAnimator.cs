/*
 * Drives an NPC's Animator and eye bones from its movement, timed state requests and a gaze
 * target. Update switches between walking and idle from the pathfinding agent's speed and picks
 * the gaze point. LateUpdate then rotates every eye toward that point. SetAnimState and
 * SetTalkingState set Animator bools and start coroutines that revert them later, while
 * LookAtOverride temporarily replaces the idle gaze. Initialize must run first, since it fetches
 * the Animator, NPC, eyes, default look point and the main camera used as the player's head.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CharacterAnimator : MonoBehaviour
{

    protected Animator anim;
    Status currentAnimState = Status.idle;
    /// <summary>
    /// One handle per kind of timed effect, so that a new request can stop the pending one of the
    /// same kind.
    /// </summary>
    Coroutine blinkingCoroutine, lookOverrideCoroutine, callbackAnim, talkCallback;
    PathfindingAgent pathfinding;
    Transform[] eyes;
    protected NPC npc;
    Vector3 lookTarget;
    [HideInInspector]
    public Transform defaultLookDir;
    Vector3 _modifiedDefaultDir;
    Transform playerHead;
    Transform tempTransformLook;
    bool lookOverride = false;

    /// <summary>
    /// Percent chance, 0 to 100, that randomIdleRoll fires the idleRandom trigger.
    /// </summary>
    public float randomIdleChance = 20;

    public virtual void Initialize(){
        anim = GetComponent<Animator>();
        if (blinkingCoroutine == null)
        {
            StartCoroutine(Blinking());
        }
        npc = GetComponentInParent<NPC>();
        pathfinding = npc.pathfinding;

        SetEyes();

        defaultLookDir = transform.Find("DefaultLook");
        playerHead = Camera.main.transform;
        lookTarget = defaultLookDir.position;
        anim.SetBool("isIdle", true);

    }

    protected virtual void Update()
    {
        SetEyesLook();

        // 0.3 is the speed threshold in both directions, and the isWalking checks make each switch
        // happen once rather than every frame. Starting to walk also cancels a pending timed
        // return, so that return cannot replace walking mid-stride.
        if (pathfinding.agent.velocity.magnitude >= 0.3f && !anim.GetBool("isWalking"))
        {
            SetAnimState(Status.walking, false, 3f, false, Status.idle);
            if(callbackAnim != null)
                StopCoroutine(callbackAnim);
        }
        else if (pathfinding.agent.velocity.magnitude < 0.3f && anim.GetBool("isWalking"))
        {
            SetAnimState(Status.idle, false, 3f, false, Status.idle);
        }
    }

    /// <summary>
    /// Runs after the Animator has posed the bones this frame, so animation does not overwrite the
    /// eye rotation.
    /// </summary>
    void LateUpdate(){
        Eyetrack();
    }

    public void SetAnimState(Status state, bool callback = false, float duration = 3f, bool backToCurrent = false, Status nextState = Status.idle){
        // All state bools are cleared first, so at most one of them is set afterwards.
        SetAnimBoolsFalse();

        switch (state)
        {
            case Status.idle:
                anim.SetBool("isIdle", true);
                break;
            case Status.walking:
                anim.SetBool("isWalking", true);
                break;
            case Status.angry:
                anim.SetBool("isAngry", true);
                break;
            case Status.surprised:
                anim.SetBool("isSurprised", true);
                break;
            case Status.happy:
                anim.SetBool("isHappy", true);
                break;
            default:
                break;
        }

        if(callback){
            if(callbackAnim!=null){
                StopCoroutine(callbackAnim);
            }
            // currentAnimState still holds the state from before this call, so backToCurrent
            // returns to it. For example, from idle, SetAnimState(Status.angry, true, 2f, true)
            // shows angry and goes back to idle after 2 s.
            if(backToCurrent)
                callbackAnim = StartCoroutine(AnimationCallback(duration, currentAnimState));
            else
                callbackAnim = StartCoroutine(AnimationCallback(duration, nextState));

        }
        currentAnimState = state;
    }

    public void SetAnimTrigger(string trigger)
    {
        anim.SetTrigger(trigger);
    }

    public void SetTalkingState(float duration, bool whistle=false){
        if(whistle)
            anim.SetBool("isWhistling", true);
        else
            anim.SetBool("isTalking", true);
        
        // A pending talk end is cancelled and the opposite bool is cleared, so switching between
        // talking and whistling leaves only the new one on. The new coroutine clears that bool
        // after duration.
        if(talkCallback !=null){
            StopCoroutine(talkCallback);
            anim.SetBool(whistle ? "isTalking" : "isWhistling", false);
        }
        talkCallback = StartCoroutine(TalkCallback(duration, whistle));
    }

    public void FootStepCue()
    {
        npc.FootStepAudio();
    }

    IEnumerator AnimationCallback(float duration, Status nextState){
        yield return new WaitForSeconds(duration);
        SetAnimState(nextState, false, 3f, false, Status.idle);
    }

    IEnumerator TalkCallback(float duration, bool whistle=false){
        yield return new WaitForSeconds(duration);
        if(whistle)
            anim.SetBool("isWhistling", false);
        else
            anim.SetBool("isTalking", false);
    }

    void SetAnimBoolsFalse(){
        anim.SetBool("isIdle", false);
        anim.SetBool("isWalking", false);
        anim.SetBool("isAngry", false);
        anim.SetBool("isSurprised", false);
        anim.SetBool("isHappy", false);
    }

    public void randomIdleRoll(){
        // The float Random.Range yields 0 to 100, so randomIdleChance 20 fires on about one call
        // in five.
        if(Random.Range(0,100f) < randomIdleChance)
            anim.SetTrigger("idleRandom");
    }

    IEnumerator Blinking(){
        yield return new WaitForSeconds(Random.Range(3f, 6f));
        anim.SetTrigger("blink");
        // Reschedules itself, so a blink comes every 3 to 6 seconds while the chain runs; storing
        // the handle makes a later Initialize skip starting another chain.
        blinkingCoroutine = StartCoroutine(Blinking());
    }

    void SetEyes(){
        // The transforms are cached for Eyetrack. SetEyesLook reads eyes[0], so at least one Eye
        // is needed.
        Eye[] eyeBalls = GetComponentsInChildren<Eye>();
        eyes = new Transform[eyeBalls.Length];
        for (int i = 0; i < eyeBalls.Length; i++)
        {
            eyes[i] = eyeBalls[i].transform;
        }
    }

    void SetEyesLook(){
        if(!lookOverride){
            // Sampling Perlin noise along time on two fixed rows gives two slow, independent
            // wobbles of roughly -0.5 to 0.5. x is scaled by 5, so the gaze drifts about 2.5 units
            // sideways and 0.5 up or down around the default look point.
            float noiseX = Mathf.PerlinNoise(Time.time * 0.5f, 1) - 0.5f;
            float noiseY = Mathf.PerlinNoise(Time.time * 0.5f, 10) - 0.5f;
            _modifiedDefaultDir = new Vector3(defaultLookDir.position.x + noiseX * 5, defaultLookDir.position.y + noiseY, defaultLookDir.position.z);
            lookTarget = _modifiedDefaultDir;
            // When the camera is within 2 units of the first eye, the gaze locks onto the player
            // instead.
            if((playerHead.position-eyes[0].position).magnitude <= 2)
                lookTarget = playerHead.position;
        }
        else if (tempTransformLook != null)
        {
            lookTarget = tempTransformLook.position;
        }
    }

    public void LookAtOverride(Vector3 where, float duration){
        // Restarting the coroutine makes the latest call win. The stopped coroutine never reaches
        // its reset, so the new one's end clears the override.
        if (lookOverrideCoroutine != null)
            StopCoroutine(lookOverrideCoroutine);
        tempTransformLook = null;
        lookOverrideCoroutine = StartCoroutine(LookAtCoroutine(where, duration));
    }

    public void LookAtOverride(Transform where, float duration){
        if(lookOverrideCoroutine !=null)
            StopCoroutine(lookOverrideCoroutine);
        tempTransformLook = where;
        lookOverrideCoroutine = StartCoroutine(LookAtCoroutine(where.position, duration));
    }

    public virtual void TriggeredSpecificAnim(){

    }

    public virtual void StatusSpecificAnim(){
        
    }

    IEnumerator LookAtCoroutine(Vector3 where, float duration){
        lookOverride = true;
        lookTarget = where;
        yield return new WaitForSeconds(duration);
        lookOverride = false;
        tempTransformLook = null;
    }

    void Eyetrack(){
        foreach (Transform eye in eyes)
        {
            // The direction is negated and assigned to the eye's right axis, so the eye's negative
            // X axis points at the target.
            Vector3 dir = -(lookTarget - eye.position);
            // Clamping before normalizing bounds the world-space y and z parts relative to x,
            // which limits how far the eyes turn up, down and along z.
            dir.y = Mathf.Clamp(dir.y, -0.6f, 0.6f);
            dir.z = Mathf.Clamp(dir.z, -0.6f, 0.3f);
            eye.right = dir.normalized;
        }
    }

}
