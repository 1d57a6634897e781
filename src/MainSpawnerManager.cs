/*
 * Spawns, fake-spawns and removes objects at the spawner's anchor through PoolingManager, spacing
 * them out with coroutines. Each spawning coroutine raises OnSpawningObject, waits
 * openingDoorDelay, creates items one at a time with delayBetweenObjects after each, then raises
 * OnFinishedSpawningObject, or OnFinishedMassSpawning for the purchase batch. Bought quantities
 * are split into chunks capped by a per-name capacity read from TabReader, and currency amounts
 * are split into stacks no larger than the trader's MoneyStack. Batch deletions and fake deletions
 * leave a particle effect where the object stood. Awake must run before any call, since it sets
 * Instance and initialises MainSpawner, whose Anchor every spawn uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvafen;
using UnityEngine;

public class MainSpawnerManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance set in Awake; a second copy destroys its own GameObject instead of replacing
    /// this one.
    /// </summary>
    public static MainSpawnerManager Instance;

    public MainSpawner MainSpawner;

    /// <summary>
    /// Seconds between raising OnSpawningObject and creating the first item.
    /// </summary>
    public float openingDoorDelay;
    /// <summary>
    /// Seconds waited after every created item, the last one included, before the next item or the
    /// finishing event.
    /// </summary>
    public float delayBetweenObjects;

    /// <summary>
    /// Raised at the start of every spawn and fake-spawn coroutine.
    /// </summary>
    public event Action OnSpawningObject;
    /// <summary>
    /// Raised at the end of every spawn coroutine except the purchase batch, which raises
    /// OnFinishedMassSpawning instead.
    /// </summary>
    public event Action OnFinishedSpawningObject;
    public event Action OnFinishedMassSpawning;

    void Awake()
    {
        // The early return keeps the existing Instance and skips initialising a MainSpawner on the
        // duplicate.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        MainSpawner = GetComponent<MainSpawner>();
        MainSpawner.Init();
    }

    /// <summary>
    /// Spawns a single chunk and leaves the remainder on the BuyingData for the caller. Example:
    /// amount 7 and a capacity of 5 give one object with capacity 5 and amount 2 left. If the
    /// capacity read is 0, the chunk is 0, amount is unchanged and the object keeps its prefab
    /// capacity, because 0 means no override in SpawnObjectCoroutine.
    /// </summary>
    public void Spawn(BuyingData objectToSpawn, Clusters cluster)
    {
        int MaxCapacity = (int)TabReader.Instance.GetProperty(objectToSpawn.name, 3);
        MaxCapacity = objectToSpawn.amount > MaxCapacity ? MaxCapacity : objectToSpawn.amount;
        // The amount is reduced right away, while the object itself appears only after
        // openingDoorDelay.
        objectToSpawn.amount -= MaxCapacity;
        
        StartCoroutine(SpawnObjectCoroutine(objectToSpawn.dealObject, cluster, MaxCapacity));
    }

    public void Spawn(GameObject objectToSpawn, Clusters cluster)
    {
        StartCoroutine(SpawnObjectCoroutine(objectToSpawn, cluster));
    }

    public void Spawn(GameObject[] objectsToSpawn, Clusters cluster)
    {
        StartCoroutine(SpawnObjectsCoroutine(objectsToSpawn, cluster));
    }

    public void Spawn(BuyingData[] meubleToSpawn, BuyingData[] objectsToSpawn, int money)
    {
        StartCoroutine(SpawnObjectsCoroutine(meubleToSpawn, objectsToSpawn, money));
    }

    /// <summary>
    /// The single-object deletes return the object to its pool cluster without a particle effect,
    /// unlike the batch overloads.
    /// </summary>
    public void Delete(GameObject objectToDelete, Clusters cluster)
    {
        PoolingManager.Delete(objectToDelete, cluster);
    }
    
    public void Delete(SpawnableObject objectToDelete, Clusters cluster)
    {
        PoolingManager.Delete(objectToDelete.gameObject, cluster);
    }

    public void Delete(GameObject[] objectsToDelete, Clusters cluster)
    {
        // The particle is created before Delete because Delete moves the object to the pool's
        // position, so the effect appears where the object stood.
        for (int i = 0; i < objectsToDelete.Length; i++)
        {
            PoolingManager.Create(GameSystemScript.Instance.MainParticule[3],
                objectsToDelete[i].transform.position, Quaternion.identity, Clusters.Particle);
            PoolingManager.Delete(objectsToDelete[i], cluster);
        }
    }

    public void Delete(SpawnableObject[] objectsToDelete, Clusters cluster)
    {
        for (int i = 0; i < objectsToDelete.Length; i++)
        {
            PoolingManager.Create(GameSystemScript.Instance.MainParticule[3],
                objectsToDelete[i].transform.position, Quaternion.identity, Clusters.Particle);
            PoolingManager.Delete(objectsToDelete[i], cluster);
        }
    }

    /// <summary>
    /// Deleting removes each item from the pool's active list, so pass a copy such as the result of
    /// Pool.GetActiveObjectCluster, not a live list from Pool.GetAllActiveObjects; modifying a
    /// List&lt;T&gt; during foreach throws.
    /// </summary>
    public void Delete<T>(IEnumerable<T> objectsToDelete, Clusters cluster) where T : SpawnableObject
    {
        foreach (T spawnableObject in objectsToDelete)
        {
            PoolingManager.Create(GameSystemScript.Instance.MainParticule[3],
                spawnableObject.transform.position, Quaternion.identity, Clusters.Particle);
            PoolingManager.Delete(spawnableObject, cluster);
        }
    }

    /// <summary>
    /// Fake spawning reuses an object already in the scene: it is moved to the anchor and
    /// reactivated without going through the pool.
    /// </summary>
    public void FakeSpawn(GameObject objectToSpawn)
    {
        StartCoroutine(FakeSpawnObjectCoroutine(objectToSpawn));
    }

    public void FakeSpawn(GameObject[] objectToSpawn)
    {
        StartCoroutine(FakeSpawnObjectCoroutine(objectToSpawn));
    }
    
    /// <summary>
    /// Picks with repetition, so the same element can appear several times; objectsArray must be
    /// non-empty whenever numberToSpawn is positive.
    /// </summary>
    public void SpawnRandomFromArray(int numberToSpawn, GameObject[] objectsArray, Clusters cluster)
    {
        StartCoroutine(SpawnRandomFromArrayCoroutine(numberToSpawn, objectsArray, cluster));
    }

    public void SpawnMoney(int value)
    {
        StartCoroutine(SpawnCountableRessourceCoroutine(value, "Money"));
    }

    /// <summary>
    /// Skillpoints are split into stacks using the trader's MoneyStack size, the same as money.
    /// </summary>
    public void SpawnSkillpoint(int skillpoint)
    {
        StartCoroutine(SpawnCountableRessourceCoroutine(skillpoint, "Skillpoint"));
    }

    /// <summary>
    /// Runs immediately, without a coroutine, delays or events.
    /// </summary>
    public void FakeDelete(GameObject objectToDelete)
    {
        FakeDeleteSequence(objectToDelete);
    }

    public void FakeDelete(GameObject[] objectToDelete)
    {
        for (int i = 0; i < objectToDelete.Length; i++)
        {
            FakeDeleteSequence(objectToDelete[i]);
        }
    }

    /// <summary>
    /// A value of 0 selects the SpawnSequence overload that leaves the prefab's capacity untouched.
    /// </summary>
    private IEnumerator SpawnObjectCoroutine(GameObject objectToSpawn, Clusters cluster, int value = 0)
    {
        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        if (value == 0)
        {
            SpawnSequence(objectToSpawn, cluster);
        }
        else
        {
            SpawnSequence(objectToSpawn, cluster, value);
        }
        yield return new WaitForSeconds(delayBetweenObjects);
        OnFinishedSpawningObject?.Invoke();
    }

    private IEnumerator SpawnObjectsCoroutine(GameObject[] objectsToSpawn, Clusters cluster)
    {
        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        for (int i = 0; i < objectsToSpawn.Length; i++)
        {
            SpawnSequence(objectsToSpawn[i], cluster);
            yield return new WaitForSeconds(delayBetweenObjects);
        }
        OnFinishedSpawningObject?.Invoke();
    }

    /// <summary>
    /// Spawns all furniture, then all objects, then the money, consuming every BuyingData amount
    /// down to zero in capacity-sized chunks. Example: amount 7 with a capacity of 3 gives chunks
    /// of 3, 3 and 1, each followed by delayBetweenObjects. The arrays' amounts are modified in
    /// place.
    /// </summary>
    private IEnumerator SpawnObjectsCoroutine(BuyingData[] meubleToSpawn, BuyingData[] objectsToSpawn, int money)
    {
        int tempValue = money;

        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        for (int i = 0; i < meubleToSpawn.Length; i++)
        {
            int MaxCapacity = (int)TabReader.Instance.GetProperty(meubleToSpawn[i].name, 3);
            // Without this floor, a capacity of 0 would make each chunk 0 and the while loop below
            // would never end.
            if (MaxCapacity < 1)
            {
                MaxCapacity = 1;
            }
            while (meubleToSpawn[i].amount > 0)
            {
                int value = meubleToSpawn[i].amount > MaxCapacity ? MaxCapacity : meubleToSpawn[i].amount;
                meubleToSpawn[i].amount -= value;
                SpawnSequence(meubleToSpawn[i].dealObject, Clusters.Meuble, value);
                yield return new WaitForSeconds(delayBetweenObjects);
            }
        }
        
        for (int i = 0; i < objectsToSpawn.Length; i++)
        {
            int MaxCapacity = (int)TabReader.Instance.GetProperty(objectsToSpawn[i].name, 3);
            if (MaxCapacity < 1)
            {
                MaxCapacity = 1;
            }
            while (objectsToSpawn[i].amount > 0)
            {
                int value = objectsToSpawn[i].amount > MaxCapacity ? MaxCapacity : objectsToSpawn[i].amount;
                objectsToSpawn[i].amount -= value;
                SpawnSequence(objectsToSpawn[i].dealObject, Clusters.Object, value);
                yield return new WaitForSeconds(delayBetweenObjects);
            }
        }

        // Money goes out in stacks of MoneyStack. Example: 250 with MoneyStack 100 gives 100, 100,
        // then 50. A money value of 0 or less spawns nothing.
        while (tempValue > 0)
        {
            if (tempValue > TraderMaster.Instance.tradeScript.MoneyStack)
            {
                SpawnMoneyValue(TraderMaster.Instance.tradeScript.MoneyStack);
                tempValue -= TraderMaster.Instance.tradeScript.MoneyStack;
                yield return new WaitForSeconds(delayBetweenObjects);
            }
            else
            {
                SpawnMoneyValue(tempValue);
                tempValue = 0;
                yield return new WaitForSeconds(delayBetweenObjects);
            }
        }
        OnFinishedMassSpawning?.Invoke();
    }

    private IEnumerator SpawnRandomFromArrayCoroutine(int numberToSpawn, GameObject[] objectsArray,
        Clusters cluster)
    {
        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        for (int i = 0; i < numberToSpawn; i++)
        {
            SpawnSequence(objectsArray[UnityEngine.Random.Range(0, objectsArray.Length)], cluster);
            yield return new WaitForSeconds(delayBetweenObjects);
        }
        OnFinishedSpawningObject?.Invoke();
    }

    private IEnumerator FakeSpawnObjectCoroutine(GameObject objectToSpawn)
    {
        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        FakeSpawnSequence(objectToSpawn);
        yield return new WaitForSeconds(delayBetweenObjects);
        OnFinishedSpawningObject?.Invoke();
    }

    private IEnumerator FakeSpawnObjectCoroutine(GameObject[] objectToSpawn)
    {
        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        for (int i = 0; i < objectToSpawn.Length; i++)
        {
            FakeSpawnSequence(objectToSpawn[i]);
            yield return new WaitForSeconds(delayBetweenObjects);
        }
        OnFinishedSpawningObject?.Invoke();
    }

    /// <summary>
    /// Same stacking as the money step of the purchase batch, for any resource named in
    /// ObjectDatabase. Example: value 250 with MoneyStack 100 spawns three resources of 100, 100
    /// and 50.
    /// </summary>
    private IEnumerator SpawnCountableRessourceCoroutine(int value, string name)
    {
        int tempValue = value;
        
        OnSpawningObject?.Invoke();
        yield return new WaitForSeconds(openingDoorDelay);
        while (tempValue > 0)
        {
            if (tempValue > TraderMaster.Instance.tradeScript.MoneyStack)
            {
                SpawnCountableRessource(TraderMaster.Instance.tradeScript.MoneyStack, name );
                tempValue -= TraderMaster.Instance.tradeScript.MoneyStack;
                yield return new WaitForSeconds(delayBetweenObjects);
            }
            else
            {
                SpawnCountableRessource(tempValue, name);
                tempValue = 0;
                yield return new WaitForSeconds(delayBetweenObjects);
            }
        }
        OnFinishedSpawningObject?.Invoke();
    }

    private void SpawnMoneyValue(int value)
    {
        SpawnCountableRessource(value,"Money");
    }

    /// <summary>
    /// Looks the prefab up by name and creates it in the Object cluster; a value of 0 keeps the
    /// prefab's own capacity.
    /// </summary>
    private void SpawnCountableRessource(int value, string name)
    {
        GameObject ressource = PoolingManager.Create(ObjectDatabase.Instance.findCompleted(name), MainSpawner.Anchor.position, Quaternion.identity, Clusters.Object);
        if (value != 0)
        {
            ressource.GetComponent<Ressource>().OverrideCapacity(value);
        }
        SpawnBaseParticules();
    }

    /// <summary>
    /// The spawned prefab must carry a Ressource component, since its capacity is overridden
    /// unconditionally.
    /// </summary>
    private void SpawnSequence(GameObject objectToSpawn, Clusters cluster, int capacity)
    {
        GameObject gameObject = PoolingManager.Create(objectToSpawn, MainSpawner.Anchor.position, Quaternion.identity, cluster);

        Meuble meuble = gameObject.GetComponent<Meuble>();

        // Only furniture already marked initialized is switched back to its boxed form; new
        // furniture is left as created.
        if (meuble != null && meuble.initialized)
        {
            meuble.SetToBox();
        }

        gameObject.GetComponent<Ressource>().OverrideCapacity(capacity);

        SpawnBaseParticules();
    }

    private void SpawnSequence(GameObject objectToSpawn, Clusters cluster)
    {
        GameObject gameObject = PoolingManager.Create(objectToSpawn, MainSpawner.Anchor.position, Quaternion.identity, cluster);
        
        Meuble meuble = gameObject.GetComponent<Meuble>();
        
        if (meuble != null && meuble.initialized)
        {
            meuble.SetToBox();
        }

        SpawnBaseParticules();
    }
    
    /// <summary>
    /// Expects an object with a Rigidbody; zeroing its velocity makes it start at rest at the
    /// anchor, whatever motion it had before.
    /// </summary>
    private void FakeSpawnSequence(GameObject objectToSpawn)
    {
        objectToSpawn.transform.position = MainSpawner.Anchor.position;
        objectToSpawn.SetActive(true);
        objectToSpawn.GetComponent<Rigidbody>().velocity = Vector3.zero;
        SpawnBaseParticules();
    }
    
    /// <summary>
    /// The object is only deactivated and left in place, not pooled, so FakeSpawn can bring the
    /// same instance back.
    /// </summary>
    private void FakeDeleteSequence(GameObject objectToDelete)
    {
        PoolingManager.Create(GameSystemScript.Instance.MainParticule[3],
            objectToDelete.transform.position, Quaternion.identity, Clusters.Particle);
        objectToDelete.SetActive(false);
    }

    /// <summary>
    /// Spawn effect at the anchor, shared by every spawn path.
    /// </summary>
    private void SpawnBaseParticules()
    {
        PoolingManager.Create(GameSystemScript.Instance.MainParticule[0],
            MainSpawner.Anchor.position, Quaternion.identity, Clusters.Particle);
    }
}
