/*
 * Wobbles the local rotation around the rotation captured in Start. Three Perlin noise streams,
 * one per axis, are sampled along time and shifted to roughly -0.5..0.5. Each is then scaled by
 * rotationForce degrees.
 */
using UnityEngine;

public class BasicAnimation : MonoBehaviour {

    public bool basicRandomRotation;
    public float rotationForce;
    public float rotationSpeedBase1;
    Quaternion initialRotation;

    float monPetitPerlin1;
    float monPetitPerlin2;
    float monPetitPerlin3;

    // Use this for initialization
    void Start () {
        initialRotation = transform.localRotation;
    }
	
	// Update is called once per frame
	void Update () {
        monPetitPerlin1 = Mathf.PerlinNoise(Time.time * rotationSpeedBase1, 1) - 0.5f;
        // The different second coordinates (1, 10, 20) sample separate rows of the noise, so the
        // axes don't move in lockstep.
        monPetitPerlin2 = Mathf.PerlinNoise(Time.time * rotationSpeedBase1, 10) - 0.5f;
        monPetitPerlin3 = Mathf.PerlinNoise(Time.time * rotationSpeedBase1, 20) - 0.5f;
        if(basicRandomRotation)
            transform.localRotation = Quaternion.Euler(initialRotation.eulerAngles.x + monPetitPerlin1 * rotationForce, initialRotation.eulerAngles.y + monPetitPerlin2 * rotationForce, initialRotation.eulerAngles.z + monPetitPerlin3 * rotationForce);

    }
}
