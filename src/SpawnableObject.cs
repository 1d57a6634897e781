using UnityEngine;

// Base of every pooled object. ID is the pool key (the prefab name, given by PoolingManager when left empty).
public class SpawnableObject : MonoBehaviour
{
    public string ID = string.Empty;

    // Called when the pool hands the object out again.
    public virtual void Reset()
    {
    }

    // Called when the object goes back to the pool, just before it is deactivated.
    public virtual void ShutDown()
    {
        StopAllCoroutines();
    }
}
