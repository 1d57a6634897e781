/*
 * Respawns a collectible. When the tracked copy moves more than 0.2 units from its starting spot,
 * a new prefab instance appears there with the original rotation and becomes the tracked copy.
 */
using UnityEngine;

public class GoldenBobbySpawner : MonoBehaviour
{
	public GameObject bobbyPrefab, trackedBobby;
	public ParticleSystem particle;
	Vector3 _baseLocalPosition;
	Quaternion _baseRotation;

	// Use this for initialization
	private void Start () 
	{
		_baseLocalPosition = trackedBobby.transform.localPosition;
		_baseRotation = trackedBobby.transform.rotation;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(Vector3.Distance(transform.position + _baseLocalPosition, trackedBobby.transform.position) > 0.2f)
		{
			trackedBobby = Instantiate(bobbyPrefab, transform.position + _baseLocalPosition, _baseRotation);
			particle.Play();
		}
	}
}
