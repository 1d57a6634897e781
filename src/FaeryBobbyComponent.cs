/*
 * Moves the fairy toward the point given to Setup at constant speed. On arrival, it fires
 * OnHelperDestroy once and returns itself to the Particle pool.
 */
using UnityEngine;
using UnityEngine.Events;

// The guiding fairy: flies from where it is spawned to the target, then vanishes and tells whoever listens.
public class FaeryBobbyComponent : SpawnableObject
{
    public float speed = 1.5f;

    public UnityEvent OnHelperDestroy = new UnityEvent();

    Vector3 target;
    bool flying;

    public void Setup(Vector3 targetPosition)
    {
        target = targetPosition;
        flying = true;
    }

    private void Update()
    {
        if (!flying)
            return;
        float distance = Vector3.Distance(transform.position, target);
        float step = speed * Time.deltaTime;
        if (distance <= step)
        {
            transform.position = target;
            flying = false;
            OnHelperDestroy.Invoke();
            // Listeners are removed before the pool delete, so a reused fairy doesn't call old
            // listeners.
            OnHelperDestroy.RemoveAllListeners();
            PoolingManager.Delete(this, Clusters.Particle);
            return;
        }
        // Lerping by step/distance moves exactly step along the line, so the speed stays constant.
        transform.position = Vector3.Lerp(transform.position, target, step / distance);
    }
}
