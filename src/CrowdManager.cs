/*
 * Runs the prison's NPC population across the day/night cycle. It keeps lists of the live guards,
 * dudes and announcers and the current dealer by listening to the spawner's spawn and despawn
 * events. It drives timed spawning through coroutines that restart themselves. At day start, when
 * the head display ends, it shows announcer tips or calls the dealer and starts the dude spawn
 * loop. At night it removes free dudes, the dealer and announcers and, once enough days have
 * passed, schedules guard patrols; when day returns, guards are either walked out or despawned.
 * Start needs the NPCSpawnerManager, GameSystemScript and UIManager instances to exist already,
 * because it subscribes to them directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CrowdManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can use it from their own Start onward; a second CrowdManager
	/// would replace the reference.
	/// </summary>
	public static CrowdManager Instance;

    public int firstPathID;
	/// <summary>
	/// pauseDuration is the base wait that Garde.Pause adds each guard's pauseDurationModifier to.
	/// </summary>
	public float pauseDuration, pauseProb;

    /// <summary>
    /// patrolCount counts the patrols StartPatrol has begun this night. PatrolScheduler stops
    /// rescheduling once it reaches maxPatrolsPerNight, and it is reset to zero when day comes.
    /// </summary>
    public int maxPatrolsPerNight, patrolCount;
    /// <summary>
    /// Each modifier sets a symmetric jitter around its interval: with patrolInterval 30 and
    /// copIntervalRandModifier 5, each wait is drawn from 25 to 35 seconds.
    /// </summary>
    public float patrolInterval, copIntervalRandModifier, dudeIntervalRandModifier;
    public float dudeSpawnInterval;
    /// <summary>
    /// dudeCount tracks free-wandering dudes. CreateFreeWanderDude raises it, despawning any NPC
    /// named "Dude" lowers it, and nightfall resets it to zero.
    /// </summary>
    public int maxDudeNumber, dudeCount;
    public DudeCell[] dudeCells;

    /// <summary>
    /// While true, day start in sandbox and normal modes skips both the dealer/announcer call and
    /// the dude spawn loop; nightfall sets it back to false.
    /// </summary>
    public bool traderPassed;
    [HideInInspector]
    public UnityEvent OnTraderPassed;

    public AnnouncerVisualsBank visualBank;

    //Tracking off Active NPC
    public List<Garde> activeGardes;

    public List<Dude> activeDudes;

    public List<Announcer> activeAnnouncers;

    public Dealer activeDealer;

    /// <summary>
    /// Handles of the iteration that is running now. Each loop iteration stores its successor's
    /// handle when it restarts itself, so StopCoroutine targets the live one.
    /// </summary>
    Coroutine dudeSpawnLoop, patrolScheduler;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Pool sizes are one dude per cell plus the free-dude cap, and one guard per allowed
        // patrol; for example, 4 cells and maxDudeNumber 6 warm 10 dudes.
        NPCSpawnerManager.Instance.WarmPool(maxDudeNumber + dudeCells.Length, maxPatrolsPerNight);

        // Both day/night listeners check nightTime themselves, so each one runs on every switch
        // and acts only on its own half.
        GameSystemScript.Instance.DayNightTrigger.AddListener(UpdateGardes);
        GameSystemScript.Instance.DayNightTrigger.AddListener(NightDealerBehavior);
        UIManager.Instance.headDisplayEnding.AddListener(DayDealerBehavior);

        visualBank = GetComponent<AnnouncerVisualsBank>();
        
        activeDudes = new List<Dude>();
        activeGardes = new List<Garde>();

        NPCSpawnerManager.Instance.OnNPCSpawned += OnNPCSpawnedHandler;
        NPCSpawnerManager.Instance.OnNPCDespawned += OnNPCDespawnedHandler;

        StartCoroutine(LockTheDudes());
    }

    void OnDisable()
    {
        NPCSpawnerManager.Instance.OnNPCSpawned -= OnNPCSpawnedHandler;
        NPCSpawnerManager.Instance.OnNPCDespawned -= OnNPCDespawnedHandler;
    }

    private void OnNPCDespawnedHandler(NPC npc)
    {
        // A guard is recognised by matching its NPC name against every GardeInfo name. A match
        // returns early, so the fixed-name checks below never run for a guard.
        foreach (GardeInfo g in NPCDatabase.Instance.GardeInfosBank) {
            if (g.name == npc.NPCname) {
                activeGardes.Remove(npc.GetComponent<Garde>());
                return;
            }
        }

        if (npc.NPCname == "Dude")
        {
            dudeCount--;
            activeDudes.Remove(npc.GetComponent<Dude>());
        }

        if (npc.NPCname == "Announcer")
        {
            activeAnnouncers.Remove(npc.GetComponent<Announcer>());
        }

        if (npc.NPCname == "Dealer")
        {
            activeDealer = null;
        }
    }

    /// <summary>
    /// Mirrors the despawn handler but leaves dudeCount alone. CreateFreeWanderDude raises the
    /// count instead, so dudes placed in cells are not counted.
    /// </summary>
    private void OnNPCSpawnedHandler(NPC npc)
    {
        foreach (GardeInfo g in NPCDatabase.Instance.GardeInfosBank) {
            if (g.name == npc.NPCname) {
                activeGardes.Add(npc.GetComponent<Garde>());
                return;
            }
        }

        if (npc.NPCname == "Dude")
        {
            activeDudes.Add(npc.GetComponent<Dude>());
        }

        if (npc.NPCname == "Announcer")
        {
            activeAnnouncers.Add(npc.GetComponent<Announcer>());
        }

        if (npc.NPCname == "Dealer")
        {
            activeDealer = npc.GetComponent<Dealer>();
        }
    }

    /// <summary>
    /// Returns a copy so callers can despawn while iterating. If despawning triggers
    /// OnNPCDespawnedHandler, it removes entries from activeGardes, which would break a foreach
    /// over the original list.
    /// </summary>
    List<Garde> GetActiveGardes()
    {
        List<Garde> gardes = new List<Garde>(activeGardes.Count);

        foreach (Garde g in activeGardes)
        {
            gardes.Add(g);
        }
        return gardes;  
    }

    /// <summary>
    /// Copy taken for the same reason as in GetActiveGardes.
    /// </summary>
    List<Dude> GetActiveDudes()
    {
        List<Dude> dudes = new List<Dude>(activeDudes.Count);

        foreach (Dude d in activeDudes)
        {
            dudes.Add(d);
        }
        return dudes;
    }

    /// <summary>
    /// Copy taken for the same reason as in GetActiveGardes.
    /// </summary>
    List<Announcer> GetActiveAnnouncers()
    {
        List<Announcer> announcers = new List<Announcer>(activeAnnouncers.Count);

        foreach (Announcer a in activeAnnouncers)
        {
            announcers.Add(a);
        }
        return announcers;  
    }

	void UpdateGardes()
	{
		if (GameSystemScript.Instance.nightTime)
		{
            // Patrols begin only when daysPassed is at least delaiJoursAvantGardes; with a value
            // of 2, nights with daysPassed 0 or 1 get no scheduler.
            if (GameSystemScript.Instance.daysPassed >= GameSystemScript.Instance.delaiJoursAvantGardes)
            {
                patrolScheduler = StartCoroutine(PatrolScheduler());
            }
		}
		else
		{
            // When fouilleIsActive is off and ratioAvancementNuit has reached 1, the guards walk
            // out through EndGardeNight. In any other case the scheduler is stopped and the guards
            // are despawned on the spot.
            if (!GameSystemScript.Instance.fouilleIsActive && GameSystemScript.Instance.ratioAvancementNuit >= 1f)
            {
                EndGardeNight();
                patrolCount = 0;
            }
            else
            {
                patrolCount = 0;
                if (patrolScheduler != null)
                    StopCoroutine(patrolScheduler);

                foreach (Garde g in GetActiveGardes())
                {
                    TakeBackNPC(g);
                }

                // Clearing after the loop also drops any entries that the despawn handler did not
                // remove.
                activeGardes.Clear();
            }
        }
	}

    /// <summary>
    /// Arcade mode always announces, and it never checks traderPassed or starts the dude loop.
    /// Sandbox and normal modes announce only on the first day, call the dealer on later days, and
    /// then start the dude loop.
    /// </summary>
    void DayDealerBehavior()
    {
        if(!GameSystemScript.Instance.nightTime)
        {
            if(GameSystemScript.Instance.ArcadeMode)
            {
                Queue<string> tips = new Queue<string>();
                if(GameSystemScript.Instance.ArcadeMode)
                {
                    if(GameSystemScript.Instance.daysPassed >= 1)
                    {
                        // From daysPassed 1 on, arcade shows a single announcement, index 8,
                        // filled with the arcade score; on day 0 it shows announcements 1 through
                        // 5.
                        tips.Enqueue(GameTextManager.Instance.GetAnnounce(8, GameSystemScript.Instance.arcadeScore));
                    }
                    else
                    {
                        for (int i = 1; i < 6; i++)
                        {
                            tips.Enqueue(GameTextManager.Instance.GetAnnounce(i));
                        }
                    }
                    
                    // Visual sets differ by mode: index 1 for arcade, 3 for sandbox, 0 for normal.
                    CallAnnouncer(AnnouncerType.GameStart, tips, visualBank.visuals[1].objs);
                }
            }
            else if(GameSystemScript.Instance.SandboxMode)
            {
                if(!GameSystemScript.Instance.fouilleIsActive && !traderPassed)
                {
                    if(GameSystemScript.Instance.FirstDay)
                    {
                        Queue<string> tips = new Queue<string>();
                        // Announcements 22 through 29, eight in all.
                        for (int i = 22; i < 30; i++)
                        {
                            tips.Enqueue(GameTextManager.Instance.GetAnnounce(i));
                        }

                        CallAnnouncer(AnnouncerType.GameStart, tips, visualBank.visuals[3].objs);
                    }
                    else
                    {
                        CallDealer();
                    }

                    dudeSpawnLoop = StartCoroutine(DudeSpawnLoop());

                }
            }
            else
            {
                if(!GameSystemScript.Instance.fouilleIsActive && !traderPassed)
                {
                    if(GameSystemScript.Instance.FirstDay)
                    {
                        Queue<string> tips = new Queue<string>();
                        // Announcements 10 through 16, seven in all.
                        for (int i = 10; i < 17; i++)
                        {
                            tips.Enqueue(GameTextManager.Instance.GetAnnounce(i));
                        }

                        CallAnnouncer(AnnouncerType.GameStart, tips, visualBank.visuals[0].objs);
                    }
                    else
                    {
                        CallDealer();
                    }

                    dudeSpawnLoop = StartCoroutine(DudeSpawnLoop());
                }
            }
        }
    }

    /// <summary>
    /// At nightfall this removes the daytime NPCs, stops the dude loop, and resets the per-day
    /// counter and trader flag.
    /// </summary>
    void NightDealerBehavior()
    {
        if(GameSystemScript.Instance.nightTime)
        {
            Curfew();
            if (dudeSpawnLoop != null)
                StopCoroutine(dudeSpawnLoop);
            dudeCount = 0;
            traderPassed = false;
        }
    }

    //Calling The Dealer Event
    public void CallDealer()
    {
        // The spawn handler records the new dealer as activeDealer before it is sent to the jail
        // cell.
        Dealer dealer = NPCSpawnerManager.Instance.SpawnDealer();
        dealer.GoToJailCell();
    }

    // Calling the Announcer Events
    public void CallAnnouncer(AnnouncerType announcerType, Queue<string> announcements, GameObject[] visuals = null)
    {
        // visuals may be null; it is passed to the spawner unchanged.
        Announcer announcer = NPCSpawnerManager.Instance.SpawnAnnouncer(announcerType, announcements, visuals);
        announcer.GoToJailCell();
    }

    /// <summary>
    /// Fills the cells one per frame, skipping null cells and cells that already have an occupant.
    /// </summary>
    IEnumerator LockTheDudes()
    {
        foreach (DudeCell cell in dudeCells)
        {
            if(cell != null && cell.occupant == null)
            {
                CreateCellDude(cell);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Each run waits once and then restarts itself. By day outside the tutorial it spawns a dude
    /// if the count is under maxDudeNumber; in the tutorial it keeps the chain alive without
    /// spawning; at night the chain ends. With an interval of 10 and a modifier of 3, each wait is
    /// 7 to 13 seconds.
    /// </summary>
    IEnumerator DudeSpawnLoop()
    {
        float waitTime = dudeSpawnInterval + Random.Range(-dudeIntervalRandModifier, dudeIntervalRandModifier);
        yield return new WaitForSeconds(waitTime);

        if(!GameSystemScript.Instance.nightTime && !GameSystemScript.Instance.isTutorial)
        { 
            if (dudeCount < maxDudeNumber)
            {
                CreateFreeWanderDude();
            }
            dudeSpawnLoop = StartCoroutine(DudeSpawnLoop());
        }
        else if(GameSystemScript.Instance.isTutorial)
        {
            dudeSpawnLoop = StartCoroutine(DudeSpawnLoop());
        }
    }

    /// <summary>
    /// Ignores maxDudeNumber, but each spawned dude still raises dudeCount; the defaults spawn 3
    /// dudes 3 seconds apart.
    /// </summary>
    public IEnumerator CallManyDudes(int number = 3, float delayBetweenDudes = 3f)
    {
        for (int i = 0; i < number; i++)
        { 
            CreateFreeWanderDude();
            yield return new WaitForSeconds(delayBetweenDudes);
        }
    }

    public void CreateFreeWanderDude()
    {
        Dude newDude = CallDude();
        // Free dudes sample their wander targets only inside the current prison's navmesh area.
        newDude.customAreaMask = GetPrisonArea();
        newDude.Wander();
        dudeCount++;
    }

    /// <summary>
    /// inCell and dudeCell are set before Wander because WanderLoop centres its targets on the
    /// cell. The dude is parented under the cell, its agent is warped to the cell, and wanderDist
    /// is forced to 5, overriding the value from its type.
    /// </summary>
    public void CreateCellDude(DudeCell cell)
    {
        Dude newDude = CallDude();
        newDude.inCell = true;
        newDude.dudeCell = cell;
        cell.occupant = newDude;
        newDude.pathfinding.agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        newDude.pathfinding.agent.areaMask = 0;
        newDude.transform.SetParent(cell.transform);
        newDude.transform.localPosition = Vector3.zero;
        newDude.customAreaMask = GetDudeCellArea();
        // Warp moves the agent onto the navmesh at the cell position directly, without pathing
        // there.
        newDude.pathfinding.agent.Warp(cell.transform.position);
        newDude.wanderDist = 5f;
        newDude.Wander();
    }

    /// <summary>
    /// A scene named "prison" followed by digits yields the number after those six characters, so
    /// "prison3" gives 3; any other scene gives 0.
    /// </summary>
    static int GetCurrentPrisonId()
    {
        var scene = SceneManager.GetActiveScene();
        if (scene.name.StartsWith("prison"))
        {
            return System.Convert.ToInt32(scene.name.Substring(6));
        }
        return 0;
    }

    /// <summary>
    /// Turns a navmesh area index into the one-bit mask that NavMesh area masks expect; for
    /// example, area 5 becomes 1 &lt;&lt; 5 = 32.
    /// </summary>
    static int GetDudeCellArea()
    {
        int prisonId = GetCurrentPrisonId();
        int areaNumber = NavMesh.GetAreaFromName("dudeCell" + prisonId);
        return 1 << areaNumber;
    }

    /// <summary>
    /// Same mask conversion, for the area named "prison" plus the current id.
    /// </summary>
    public static int GetPrisonArea()
    {
        int prisonId = GetCurrentPrisonId();
        int areaNumber = NavMesh.GetAreaFromName("prison" + prisonId);
        return 1 << areaNumber;
    }

    // Calling the Standard Dude
    public Dude CallDude()
    {
        return NPCSpawnerManager.Instance.SpawnDude();
    }

    //Kickstarts the infinite spawnloop of Rondas
    IEnumerator PatrolScheduler()
    {
        // Same self-restarting shape as DudeSpawnLoop, but active only at night; the tutorial
        // keeps the chain alive without starting patrols.
        float waitTime = patrolInterval + Random.Range(-copIntervalRandModifier, copIntervalRandModifier);
        yield return new WaitForSeconds(waitTime);

        if (GameSystemScript.Instance.nightTime && !GameSystemScript.Instance.isTutorial)
        {
            StartPatrol();

            // This check comes after StartPatrol, so each scheduled run starts a patrol even when
            // maxPatrolsPerNight is 0. With a maximum of 3, the third patrol raises patrolCount to
            // 3 and the chain stops.
            if (patrolCount < maxPatrolsPerNight)
            {
                //Loop Back
                patrolScheduler = StartCoroutine(PatrolScheduler());
            }
        }
        else if(GameSystemScript.Instance.isTutorial)
        {
            patrolScheduler = StartCoroutine(PatrolScheduler());
        }
    }

    void StartPatrol()
    {
        // Each patrol enters at the PathsManager entrance and follows path firstPathID.
        Garde newCop = NPCSpawnerManager.Instance.SpawnGuard(PathsManager.Instance.entrance.position);
    
        newCop.pathfinding.StartPath(firstPathID);

        patrolCount++;
    }

    public void CallDummyGarde(Vector3 spawnPosition, Vector3 destination)
    {
        // The guard appears at the jail cell, faces the player for 2 seconds, then walks to
        // destination.
        Garde newCop = NPCSpawnerManager.Instance.SpawnGuard(PathsManager.Instance.jailCell.position);
        StartCoroutine(DummyGardeBehaviour(newCop, destination));
    }

    IEnumerator DummyGardeBehaviour(Garde npcScript, Vector3 destination)
    {
        StartCoroutine(npcScript.pathfinding.LookAtPlayer(2f));
        yield return new WaitForSeconds(2f);
        npcScript.pathfinding.GoTo(destination);
    }

    /// <summary>
    /// Unlike a despawn, this sends the guards walking to the entrance. Clearing the list means
    /// later curfews and day switches no longer see them.
    /// </summary>
    void EndGardeNight()
    {
        print("Ending the night patrols...");
        

        if (patrolScheduler != null)
            StopCoroutine(patrolScheduler);
        List<Garde> allGardes = GetActiveGardes();

        foreach (Garde g in allGardes)
        {
            g.pathfinding.GoTo(PathsManager.Instance.entrance.position);
        }

        activeGardes.Clear();
       
    }
    
    /// <summary>
    /// Guards and dudes in cells are left in place.
    /// </summary>
    public void Curfew()
    {
        DudesCurfew();
        DealerCurfew();
        AnnouncerCurfew();
    }

    void AnnouncerCurfew()
    {
        List<Announcer> allAnnouncers = GetActiveAnnouncers();

        foreach (Announcer a in allAnnouncers)
        {
            TakeBackNPC(a);
        }
    }

    void DudesCurfew()
    {
        List<Dude> allDudes = GetActiveDudes();

        foreach (Dude d in allDudes)
        {
            // Dudes in cells stay through the night.
            if (!d.inCell)
            {
                TakeBackNPC(d);
            }
        }
    }

    void DealerCurfew()
    {
        if (activeDealer != null)
        {
            TakeBackNPC(activeDealer);
        }
    }

    /// <summary>
    /// Every NPC removal in this class goes through here to the spawner.
    /// </summary>
    public void TakeBackNPC(NPC npc)
    {
        NPCSpawnerManager.Instance.DespawnNPC(npc);
    }
}
