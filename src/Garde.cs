/*
 * Guard NPC that follows patrol paths and checks for unhidden objects at the jail cell. On
 * detection it stops, turns to the player, trashes the objects and runs a fade, during which the
 * objects are destroyed or fake-destroyed. ApplyType also adds a collision helper to the model's
 * rigidbody, which triggers an achievement when something with BobbyReturnToMenu in its parents
 * hits the guard. Pause stops the guard at a spot with a livelier flashlight before it moves on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Garde : NPC
{
    public enum GardeType { Paul, Louis, Bertha, RandomWoman, RandomMan }

    /// <summary>
    /// Attached to the model's rigidbody, because collision callbacks arrive on the object that
    /// holds the rigidbody, and forwards hits to the owning guard.
    /// </summary>
    class CheckForBobbyCollision : MonoBehaviour
    {
        Garde garde;

        public void SetGarde(Garde garde)
        {
            this.garde = garde;
        }

        public void OnCollisionEnter(Collision other)
        {
            if (other.collider.GetComponentInParent<BobbyReturnToMenu>() != null)
            {
                garde.PionHit();
            }
        }
    }

    public float pauseDurationModifier;
    public GardeType gardeType;
    public string eventStep;
    float timer;
    DetectableObject[] _detectableObjectses;
    Transform detector;

    public override void Initialize()
    {
        base.Initialize();
        detector = transform.Find("TeteRaycast");
        talking = true;
        currentStatus = TalkStatus.Mumbling;
    }

    public override void Setup()
    {
        base.Setup();
    }

    public override void ApplyType(GardeInfo infoToApply)
    {
        base.ApplyType(infoToApply);
        RandomVoice(infoToApply.gender);
        RandomFootstep(infoToApply.gender);
        // Names outside the five cases leave gardeType as it was.
        switch(infoToApply.name)
        {
       	    case "Paul":
			    gardeType = GardeType.Paul;
			    break;
		    case "Louis":
			    gardeType = GardeType.Louis;
			    break;
            case "Bertha":
                gardeType = GardeType.Bertha;
                break;
            case "RandomWoman":
                gardeType = GardeType.RandomWoman;
                break;
            case "RandomMan":
                gardeType = GardeType.RandomMan;
                break;

            default:
                break;
        }
        SetupStuffForACHIEVEMENT();
        pauseDurationModifier = infoToApply.pauseDurationModifier;
    }

    void SetupStuffForACHIEVEMENT()
    {
        var rigidbody = model.GetComponentInChildren<Rigidbody>();
        if (rigidbody == null)
        {
            Debug.LogError("WTF yo");
            return;
        }

        // An existing helper is reused, so applying a type again to a pooled guard does not stack
        // a second component.
        CheckForBobbyCollision checkForBobbyCollision = rigidbody.GetComponent<CheckForBobbyCollision>();
        if (checkForBobbyCollision ==  null)
        {
            checkForBobbyCollision = rigidbody.gameObject.AddComponent<CheckForBobbyCollision>();
        }

        checkForBobbyCollision.SetGarde(this);
    }

    /// <summary>
    /// The 1-second look runs alongside BadBehaviourIsReprehensible, which halts the guard, looks
    /// for 2 seconds, then resumes its path.
    /// </summary>
    void PionHit()
    {
        StartCoroutine(pathfinding.LookAtPlayer(1f));
        AchievementsManager.Instance.TriggerAchievement("BAD_BEHAVIOUR");
        StartCoroutine(BadBehaviourIsReprehensible());
    }

    IEnumerator BadBehaviourIsReprehensible()
    {
        chanim.SetAnimState(Status.angry, false, 3f, backToCurrent: false, nextState: Status.idle);
        pathfinding.ForceStop();
        yield return pathfinding.LookAtPlayer(2f);
        pathfinding.Resume();
    }

    void RandomFootstep(Gender genre)
    {
        if(genre == Gender.Male)
        {
            // Each guard picks one of two footstep events for its gender, with even odds.
            eventStep = (Random.value > 0.5f ? "Play_Sfx_Footstep_guard_Men_One" : "Play_Sfx_Footstep_guard_MenKeys_One");
        }
        else
        {
            eventStep = (Random.value > 0.5f ? "Play_Sfx_Footstep_guard_Women_One" : "Play_Sfx_Footstep_guard_WomenKeys_One");
        }
    }

    protected override void Update()
    {
        base.Update();

        // Reapplies moveSpeed every frame, so any other change to the agent's speed lasts at most
        // one frame.
        if(pathfinding != null && pathfinding.agent.speed != moveSpeed)
        {
            pathfinding.agent.speed = moveSpeed;
        }
    }

    public override void FootStepAudio()
    {
        AkSoundEngine._PostEvent(eventStep, gameObject);
    }

    public override void JailCellAction(Transform pos)
    {
        // No detection while fouilleIsActive or SkipingToDay is set.
        if(!GameSystemScript.Instance.fouilleIsActive && !GameSystemScript.Instance.SkipingToDay)
        {
            PlayerDetection(PathsManager.Instance.jailCell);
        }       
    }

    public void PlayerDetection(Transform jailCell)
    {     
        // When the check finds something, the guard stops for detection; otherwise it continues to
        // its next node.
        if(GameSystemScript.Instance.DetectObjectsNotHidden(detector.position, false))
        {
            PlayerDetected();
        }
        else
        {
            pathfinding.GoToNextNode();
        }
    }

    void PlayerDetected()
    {
        chanim.SetAnimState(Status.angry, false, 3f, backToCurrent: false, nextState: Status.idle);
        PonctualAction(TalkStatus.Mad, 5f);
        GameSystemScript.Instance.TrashObject(false);

        //stop the cop
        pathfinding.Stop();
        // Stops the agent and zeroes its velocity so the guard halts at once instead of sliding.
        pathfinding.agent.isStopped = true;
        pathfinding.agent.velocity = Vector3.zero;

        //make it look at the player during the detection
        StartCoroutine(pathfinding.LookAtPlayer(6));
        StartCoroutine(DetectionFade());
    }

    IEnumerator DetectionFade()
    {
        //wait 5 seconds then start the fade which has 2 seconds fade out and 2 seconds fade in
        yield return new WaitForSeconds(5f);

        // Timeline from detection: the fade starts at 5 seconds, the objects are handled at 7
        // seconds, then the fade back starts.
        FadeManager.Instance.StartFade(0f, 2f, "DetectionFade", false);

        yield return new WaitForSeconds(2f);

        //WE ACTIVATE THE EXECUTION OF THE OBJECTS
        if (GuidanceManager.Instance.HadSearchTutorial)
        {
            GameSystemScript.Instance.DestroyObjects(false);
        }
        else
        {
            GameSystemScript.Instance.FakeDestroyObjects(false);
        }

            //WE START COMING THE FADE BACK
        FadeManager.Instance.StartFade(1f, 2f, "DetectionFade", false);
  
    }

    public IEnumerator Pause(Transform pauseSpot)
    {
        var flashlight = Utilities.FindInChildren(transform, "Flashlight").GetComponent<Klak.Motion.BrownianMotion>();
        var baseRotForce = flashlight.rotationAmplitude;
        var baseSpeed = flashlight.rotationFrequency;
        pathfinding.GoTo(pauseSpot.position);
        pathfinding.Stop();

        while(pathfinding.agent.velocity.magnitude > 0.1f)
        {
            yield return null;
        }

        StartCoroutine(pathfinding.LookToDir(pauseSpot));

        // While paused, the flashlight sway gains 5 to 8 amplitude and 0.1 to 0.3 frequency.
        flashlight.rotationAmplitude += Random.Range(5f, 8f);
        flashlight.rotationFrequency += Random.Range(0.1f, 0.3f);

        // With pauseDuration 4 and a modifier of 1.5, the guard waits 5.5 seconds before heading
        // to its next node and restoring the flashlight.
        yield return new WaitForSeconds(CrowdManager.Instance.pauseDuration + pauseDurationModifier);
        pathfinding.GoToNextNode();

        flashlight.rotationAmplitude = baseRotForce;
        flashlight.rotationFrequency = baseSpeed;
    }
}
