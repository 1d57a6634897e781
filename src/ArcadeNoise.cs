using UnityEngine;

public class ArcadeNoise : MonoBehaviour
{
    // Update is called once per frame
    void Update ()
    {
        transform.localPosition = new Vector3(Random.Range(0f, 0.02f), Random.Range(0f, 0.02f), 0f);
    }
}
