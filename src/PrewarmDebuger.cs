using UnityEngine;

public class PrewarmDebuger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem system in systems) {
            system.Simulate(0.1f);
            system.Play();
        }
    }
}
