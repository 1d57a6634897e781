/*
 * Creates NPCs through the pool in the NPCs cluster, sets them up from NPCDatabase data and
 * announces them through OnNPCSpawned and OnNPCDespawned. Each public Spawn method calls a private
 * builder that obtains an instance, applies its type info, initialises its animation component
 * and, where present, randomises its appearance. The event is raised only after that setup.
 * WarmPool builds and immediately despawns one announcer per AnnouncerType, one dealer and the
 * requested dudes and guards, then one instance of every model in the info banks, so later spawns
 * reuse pooled instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCSpawnerManager : MonoBehaviour
{
    public static NPCSpawnerManager Instance;

    public event Action<NPC> OnNPCSpawned;
    public event Action<NPC> OnNPCDespawned;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Unlike MainSpawnerManager, a duplicate destroys only this component, not its
            // GameObject.
            Destroy(this);
            return;
        }
        Instance = this;
    }
    
    /// <summary>
    /// Spawn an NPC which exists already in the Hierarchy with a Collider not in place
    /// </summary>
    /// <param name="model"> GameObject containing MeshFilter, MeshRenderer, Animator and other components related to an NPC model </param>
    public GameObject SpawnModel(GameObject model)
    {
        // Models go to the NPCModels cluster at this manager's position.
        return PoolingManager.Create(model, transform.position, Quaternion.identity, Clusters.NPCModels);
    }

    public Dealer SpawnDealer()
    {
        GameObject go = NewDealer();
        Dealer dealer = go.GetComponent<Dealer>();

        OnNPCSpawned?.Invoke(dealer);

        return dealer;
    }

    public Announcer SpawnAnnouncer(AnnouncerType announcerType, Queue<string> announcements, GameObject[] visuals)
    {
        GameObject go = NewAnnouncer(announcerType);
        Announcer announcer = go.GetComponent<Announcer>();
        announcer.SetAnnouncements(announcements);

        // A null array keeps whatever visuals the announcer already has.
        if (visuals != null)
        {
            announcer.visuals = visuals;
        }
        
        OnNPCSpawned?.Invoke(announcer);
        
        return announcer;
    }

    public Garde SpawnGuard(Vector3 position)
    {
        GameObject go = NewGarde(position);
        Garde guard = go.GetComponent<Garde>();
        
        OnNPCSpawned?.Invoke(guard);

        return guard;
    }

    public Dude SpawnDude()
    {
        GameObject go = NewDude();
        Dude dude = go.GetComponent<Dude>();

        OnNPCSpawned?.Invoke(dude);

        return dude;
    }

    /// <summary>
    /// The model is killed before the NPC is pooled, and listeners are told afterwards; this also
    /// fires for every NPC despawned during warm-up.
    /// </summary>
    public void DespawnNPC(NPC npc)
    {
        npc.killModel();

        PoolingManager.Delete(npc.gameObject, Clusters.NPCs);

        OnNPCDespawned?.Invoke(npc);
    }

    GameObject NewDealer()
    {
        // Dealers appear at the shortcut point and always use the info entry named Dealer.
        GameObject go = PoolingManager.Create(NPCDatabase.Instance.dealerPrefab, PathsManager.Instance.shortcut.position, Quaternion.identity, Clusters.NPCs);
        Dealer dealer = go.GetComponent<Dealer>();
        dealer.ApplyType(NPCDatabase.Instance.FindInfo("Dealer"));
        dealer.chanim.Initialize();
        return go;
    }

    GameObject NewAnnouncer(AnnouncerType announcerType)
    {
        GameObject prefab = null;
        switch (announcerType)
        {
            case AnnouncerType.Basic:
                prefab = NPCDatabase.Instance.basicAnnouncerPrefab;
                break;
            case AnnouncerType.GameStart:
                prefab = NPCDatabase.Instance.gameStartAnnouncerPrefab;
                break;
            case AnnouncerType.PostFouille:
                prefab = NPCDatabase.Instance.postFouilleAnnouncerPrefab;
                break;
            case AnnouncerType.FirstFouille:
                prefab = NPCDatabase.Instance.firstFouilleAnnouncerPrefab;
                break;
            // An unlisted type logs an error and leaves prefab null.
            default:
                Debug.LogError("Invalid announcerType");
                break;
        }
        
        GameObject go = PoolingManager.Create(prefab, PathsManager.Instance.shortcut.position, Quaternion.identity, Clusters.NPCs);
        Announcer announcer = go.GetComponent<Announcer>();
        // Announcer info is looked up by the prefab's name.
        announcer.ApplyType(NPCDatabase.Instance.FindInfo(prefab.name));
        announcer.chanim.Initialize();
        if (announcer.chaRand != null)
        {
            announcer.chaRand.RandomizeAppearance();
        }
        
        // Only announcers are parented under this manager.
        go.transform.parent = transform;
        return go;
    }

    GameObject NewGarde(Vector3 position)
    {
        GameObject go = PoolingManager.Create(NPCDatabase.Instance.gardePrefab, position, Quaternion.identity, Clusters.NPCs);
        Garde guard = go.GetComponent<Garde>();
        // One random info entry drives both the type and the appearance, so they match.
        GardeInfo info = NPCDatabase.Instance.FindRandomGardeInfo();

        guard.ApplyType(info);
        guard.chanim.Initialize();
        if (guard.chaRand != null)
        {
            guard.chaRand.RandomizeAppearance(info);
        }
        return go;
    }

    GameObject NewDude()
    {
        // Dudes appear at the entrance point, with a random info entry and a randomised
        // appearance.
        GameObject go = PoolingManager.Create(NPCDatabase.Instance.dudePrefab, PathsManager.Instance.entrance.position, Quaternion.identity, Clusters.NPCs);
        Dude dude = go.GetComponent<Dude>();
        DudeInfo info = NPCDatabase.Instance.FindRandomDudeInfo();

        dude.ApplyType(info);
        dude.chanim.Initialize();
        dude.chaRand.RandomizeAppearance();
        return go;
    }

    public void WarmPool(int dudeNumber, int gardeNumber)
    {
        // Warming is skipped while pooled NPC instances already exist.
        if (PoolingManager.Pool.GetPoolClusterSize(Clusters.NPCs) > 0)
        {
            return;
        }
        
        WarmAnnouncers();
        WarmDealer();
        WarmDudePool(dudeNumber);
        WarmGardePool(gardeNumber);
        WarmModels();
    }

    void WarmAnnouncers()
    {
        // Casting the index to AnnouncerType requires the enum values to run from 0 without gaps.
        int announcerTypes = Enum.GetNames(typeof(AnnouncerType)).Length;
        for (int i = 0; i < announcerTypes; i++)
        {
            GameObject go = NewAnnouncer((AnnouncerType) i);
            DespawnNPC(go.GetComponent<NPC>());
        }
    }

    void WarmDealer()
    {
        GameObject go = NewDealer();
        DespawnNPC(go.GetComponent<NPC>());
    }

    void WarmDudePool(int number)
    {
        for (int i = 0; i < number; i++)
        {
            GameObject go = NewDude();
                DespawnNPC(go.GetComponent<NPC>());
        }
    }

    void WarmGardePool(int number)
    {
        for (int i = 0; i < number; i++)
        {
            // Position is irrelevant here because the guard is pooled straight away.
            GameObject go = NewGarde(Vector3.zero);
            DespawnNPC(go.GetComponent<NPC>());
        }
    }

    /// <summary>
    /// Creates and pools one instance of each model from the dude, NPC and guard banks.
    /// </summary>
    void WarmModels()
    {        
        foreach (DudeInfo dInfo in NPCDatabase.Instance.DudeInfosBank)
        {
            GameObject go = SpawnModel(dInfo.model);
            PoolingManager.Delete(go, Clusters.NPCModels);
        }

        foreach (NPCInfo nInfo in NPCDatabase.Instance.NPCinfosBank)
        {
            GameObject go = SpawnModel(nInfo.model);
            PoolingManager.Delete(go, Clusters.NPCModels);
        }

        foreach (GardeInfo gInfo in NPCDatabase.Instance.GardeInfosBank)
        {
            GameObject go = SpawnModel(gInfo.model);
            PoolingManager.Delete(go, Clusters.NPCModels);
        }
    }
}
