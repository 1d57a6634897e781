/*
 * Turns a box into its furniture piece when it is shaken. Time spent moving faster than 2 m/s
 * builds up and slower time drains it. After 0.7 s the piece is created from the pool at the box's
 * pose, hints are hidden and the box returns to the pool.
 */
using UnityEngine;

public class BoiteAMeuble : MonoBehaviour
{
    private Rigidbody rb;
    private float timer = 0.0f;

    public GameObject MeubletoSpawn;
    private float TimeToShake = 0.7f;
    private float requiredVelocity = 2.0f;

    // Use this for initialization
    void Start ()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if(rb.velocity.magnitude > requiredVelocity)
        {
            timer += Time.deltaTime;

            if(timer >= TimeToShake)
            {
                // Reset because the box goes back to the pool and can be reused.
                timer = 0.0f;
                PoolingManager.Create(MeubletoSpawn, transform.position, transform.rotation, Clusters.Meuble, false);
                HintGenerator.HideAllTextHint();
                PoolingManager.Delete(gameObject, Clusters.Meuble);
            }
        }
        else if(timer > 0.0f)
        {
            // Example: 0.5 s of shaking followed by 0.3 s still leaves 0.2 s.
            timer -= Time.deltaTime;
        }
    }

    private void OnDestroy()
    {
        HintGenerator.HideAllTextHint();
    }
}
