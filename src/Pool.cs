/*
 * Tracks spawnable objects per Clusters value in two lists, inactive pooled ones and active ones,
 * indexed by the enum's integer value, plus a flat list of detectable objects. Init must run
 * before any other call; it sizes the arrays to the number of Clusters names and keeps the
 * GameObject across scene loads. GetPooledObject moves the first entry with a matching ID from
 * pooled to active, and PoolObject moves an object back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    /// <summary>
    /// Indexing by (int)cluster requires the Clusters values to run from 0 without gaps.
    /// </summary>
    [SerializeField] List<SpawnableObject>[]PooledObjects;
    [SerializeField] List<SpawnableObject>[] ActiveObjects;
    
    [SerializeField] List<DetectableObject> DetectableObjects;

    public void Init()
    {
        InitClusters(GetClustersLength());
        DontDestroyOnLoad(gameObject);
    }

    void InitClusters(int clustersLength)
    {
        PooledObjects = new List<SpawnableObject>[clustersLength];
        ActiveObjects = new List<SpawnableObject>[clustersLength];
        InitObjectsLists(clustersLength);
    }

    void InitObjectsLists(int clustersLength)
    {
        DetectableObjects = new List<DetectableObject>();

        for (int i = 0; i < clustersLength; i++)
        {
            PooledObjects[i] = new List<SpawnableObject>();
            ActiveObjects[i] = new List<SpawnableObject>();
        }
    }

    int GetClustersLength()
    {
        return Enum.GetNames(typeof(Clusters)).Length;
    }

    public int GetPoolClusterSize(Clusters cluster)
    {
        return PooledObjects[(int) cluster].Count;
    }

    public int GetActiveClusterSize(Clusters cluster)
    {
        return ActiveObjects[(int) cluster].Count;
    }

    /// <summary>
    /// Linear search returning the first match by ID; null tells the caller to instantiate a new
    /// object.
    /// </summary>
    public SpawnableObject GetPooledObject(string spawnableObjectID, Clusters cluster)
    {
        for (int i = 0; i < PooledObjects[(int) cluster].Count; i++)
        {
            if (PooledObjects[(int) cluster][i].ID == spawnableObjectID)
            {
                SpawnableObject pooledSpawnableObject = PooledObjects[(int) cluster][i];
                AddActiveObject(pooledSpawnableObject, cluster);
                RemovePooledObject(pooledSpawnableObject, cluster);
                return pooledSpawnableObject;
            }
        }

        return null;
    }

    /// <summary>
    /// List.Remove returns false for an object not in the active list, so it is still added to the
    /// pooled list; pooling the same object twice lists it twice.
    /// </summary>
    public void PoolObject(SpawnableObject spawnableObject, Clusters cluster)
    {
        RemoveActiveObject(spawnableObject, cluster);
        AddPooledObject(spawnableObject, cluster);
    }

    void AddPooledObject(SpawnableObject pooledObject, Clusters cluster)
    {
        PooledObjects[(int) cluster].Add(pooledObject);
    }

    void RemovePooledObject(SpawnableObject pooledObject, Clusters cluster)
    {
        PooledObjects[(int) cluster].Remove(pooledObject);
    }

    public void AddActiveObject(SpawnableObject activeObject, Clusters cluster)
    {
        ActiveObjects[(int) cluster].Add(activeObject);
    }

    public void RemoveActiveObject(SpawnableObject activeObject, Clusters cluster)
    {
        ActiveObjects[(int) cluster].Remove(activeObject);
    }

    /// <summary>
    /// The array is new but holds the live lists, so changes made through it alter the pool and
    /// deleting while iterating one of them throws.
    /// </summary>
    public List<SpawnableObject>[] GetAllActiveObjects()
    {
        List<SpawnableObject>[] temp = new List<SpawnableObject>[ActiveObjects.Length];

        for (int i = 0; i < ActiveObjects.Length; i++)
        {
            temp[i] = ActiveObjects[i];
        }

        return temp;
    }

    /// <summary>
    /// Snapshot arrays that callers can iterate while deleting, as ClearActivePool does.
    /// </summary>
    public SpawnableObject[][] GetAllActiveObjectsToArray()
    {
        SpawnableObject[][] temp = new SpawnableObject[GetClustersLength()][];

        for (int i = 0; i < ActiveObjects.Length; i++)
        {
            temp[i] = ActiveObjects[i].ToArray();
        }
        
        return temp;
    }

    /// <summary>
    /// Returns a copy of the cluster's active list, so deleting while iterating it leaves the copy
    /// intact.
    /// </summary>
    public List<SpawnableObject> GetActiveObjectCluster(Clusters cluster)
    {
        List<SpawnableObject> temp = new List<SpawnableObject>();

        foreach (SpawnableObject spawnableObject in  ActiveObjects[(int) cluster])
        {
            temp.Add(spawnableObject);
        }

        return temp;
    }

    public SpawnableObject[] GetActiveObjectClusterToArray(Clusters cluster)
    {
        return ActiveObjects[(int) cluster].ToArray();
    }

    public void AddDetectableObject(DetectableObject detectableObjects)
    {
        DetectableObjects.Add(detectableObjects);
    }
    public void RemoveDetectableObject(DetectableObject detectableObjects)
    {
        DetectableObjects.Remove(detectableObjects);
    }

    public DetectableObject[] GetAllDetectableObjects()
    {
        return DetectableObjects.ToArray();
    }

}
