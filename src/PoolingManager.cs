/*
 * Static front end over the Pool component on the same GameObject. Create reuses a pooled instance
 * with a matching ID or instantiates a new one. Delete shuts an object down, deactivates it and
 * parks it under the pool's transform. It also gives new furniture unique numeric IDs; InitID must
 * be called before the first furniture is created, and AddID registers IDs that the counter must
 * skip.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolingManager : MonoBehaviour
{
    static Pool _pool;

    static uint CurrentID;
    static List<uint> AssignedID;

    public static Pool Pool
    {
        get { return _pool; }
    }

    void Awake()
    {
        _pool = GetComponent<Pool>();
        _pool.Init();
    }

    /// <summary>
    /// Deletes every active object from its own cluster, iterating snapshot arrays because each
    /// Delete changes the active lists.
    /// </summary>
    public static void ClearActivePool()
    {
        SpawnableObject[][] tempPool = _pool.GetAllActiveObjectsToArray();
        
        for (int i = 0; i < tempPool.Length; i++)
        {
            foreach (SpawnableObject spawnable in tempPool[i])
            {
                Delete(spawnable, (Clusters) i);
            }
        }
    }

    /// <summary>
    /// The prefab must carry a SpawnableObject, whose ID drives the pool lookup. Reused instances
    /// only get Reset; furniture IDs and NPC Initialize and Setup happen on first creation only.
    /// Reused instances stay parented under the pool's transform, where Delete put them.
    /// </summary>
    public static GameObject Create(GameObject obj, Vector3 position, Quaternion rotation, Clusters cluster = Clusters.Particle, bool Loading = false)
    {
        SpawnableObject pooledObject = _pool.GetPooledObject(obj.GetComponent<SpawnableObject>().ID, cluster);
        if (pooledObject != null)
        {
            pooledObject.transform.position = position;
            pooledObject.transform.rotation = rotation;
            pooledObject.gameObject.SetActive(true);
            pooledObject.Reset();
            return pooledObject.gameObject;
        }
        
        GameObject go = Instantiate(obj, position, rotation);
        SpawnableObject spawnable = go.GetComponent<SpawnableObject>();

        switch (cluster)
        {
            case Clusters.Meuble:
                // With Loading set, the furniture keeps its existing ID instead of taking a new
                // one.
                if (!Loading)
                {
                    Meuble meuble = go.GetComponent<Meuble>();
                    meuble.ID = NewMeubleID();
                }
                break;
            case Clusters.NPCs:
                NPC npc = go.GetComponent<NPC>();
                npc.Initialize();
                npc.Setup();
                break;
            default:
                break;
        }

        // An empty ID is replaced by the prefab's name so the instance can be matched by ID once
        // pooled.
        if (spawnable.ID == string.Empty)
        {
            spawnable.ID = obj.name;
        }

        _pool.AddActiveObject(spawnable, cluster);

        return go;
    }

    /// <summary>
    /// Bookkeeping comes first, then ShutDown, then deactivation and parking at the pool's position
    /// under its transform.
    /// </summary>
    public static void Delete(GameObject obj, Clusters cluster)
    {
        SpawnableObject spawnable = obj.GetComponent<SpawnableObject>();

        _pool.PoolObject(spawnable, cluster);
        spawnable.ShutDown();
        obj.SetActive(false);
        obj.transform.position = _pool.transform.position;
        obj.transform.SetParent(_pool.transform);
    }

    public static void Delete(SpawnableObject obj, Clusters cluster)
    {
        _pool.PoolObject(obj, cluster);
        obj.ShutDown();
        obj.gameObject.SetActive(false);
        obj.transform.position = _pool.transform.position;
        obj.transform.SetParent(_pool.transform);
    }

    /// <summary>
    /// Example: CurrentID 4 and assigned IDs {5, 6} give 5, then 6, both rejected, and 7 is
    /// recorded and returned.
    /// </summary>
    static uint NewMeubleID()
    {
        CurrentID++;
        while (!CheckID())
        {
            CurrentID++;
        }
        AssignedID.Add(CurrentID);
        return CurrentID;
    }

    static bool CheckID()
    {
        foreach (uint id in AssignedID)
        {
            if (id == CurrentID)
            {
                return false;
            }
        }
        return true;
    }

    public static void InitID()
    {
        AssignedID = new List<uint>();
        CurrentID = 0;
    }

    public static void AddID(uint id)
    {
        AssignedID.Add(id);
    }
}
