/*
 * Returns a pooled object to the particle cluster after it has been active for timeBeforeDestroy
 * seconds. With scaleDestroy set, it first eases up to 120% of its starting scale and then shrinks
 * toward zero before deletion. OnEnable posts the optional sound event each time the object comes
 * out of the pool. Reset restores the timer, scale and growth phase so a reused instance starts
 * over.
 */
using UnityEngine;

public class AutoDestroy : SpawnableObject
{
    public float timeBeforeDestroy;
    public string Event;
    public bool scaleDestroy;
    private Vector3 baseScale;
    private Vector3 upScale;

    private float timer;
    private bool goingUp = true;

    private void Start()
    {
        baseScale = transform.localScale;
        // This is captured once in Start, so both scales come from the object's scale at its first
        // activation.
        upScale = transform.localScale * 1.2f;
        goingUp = true;
    }

    public override void Reset()
    {
        timer = 0;
        transform.localScale = baseScale;
        goingUp = true;
    }

    private void OnEnable()
    {
        if (Event != string.Empty)
        {
            AkSoundEngine._PostEvent(Event, gameObject);
        }
    }

    void Update()
    {

        if (timer >= timeBeforeDestroy && gameObject.activeSelf)
        {
            if (!scaleDestroy)
            {
                PoolingManager.Delete(gameObject, Clusters.Particle);
            }
            else
            {
                // Lerp toward zero only approaches it, so deletion waits until the x scale reaches
                // 0.05 or below.
                if (transform.localScale.x <= 0.05f)
                {
                    PoolingManager.Delete(gameObject, Clusters.Particle);
                }
                else
                {
                    ScalingToDie();
                }
            }
        }

        else if (gameObject.activeSelf)
        {
            timer += Time.deltaTime;
        }
    }

    private void ScalingToDie()
    {
        if (goingUp)
        {
            // With a factor of 8 × deltaTime (about 0.13 at 60 fps), each frame covers that share
            // of the remaining gap. The target is never quite reached, so the growth phase ends
            // within 0.01 of upScale.x.
            transform.localScale = Vector3.Lerp(transform.localScale, upScale, 8f * Time.deltaTime);
            if (transform.localScale.x >= upScale.x - 0.01f)
            {
                goingUp = false;
            }
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, 8f * Time.deltaTime);
        }
    }
}
