using System.Collections;
using UnityEngine;

// A coin thrown out of a money stack when a hand hits it; it goes back to the pool after a while.
public class MoneyParticule : SpawnableObject
{
    public float lifeTime = 2f;

    public void ApplyForce(Vector3 force)
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
            rb.velocity = force;
        StartCoroutine(BackToPool());
    }

    IEnumerator BackToPool()
    {
        yield return new WaitForSeconds(lifeTime);
        PoolingManager.Delete(this, Clusters.Particle);
    }
}
