/*
 * Accepts only the resource typed "Bobby": it is hidden, the starter pack is claimed, the parent
 * Announcer advances and the end animation plays. Any other resource is pushed upward with a
 * random sideways force and a rejection particle.
 */
using UnityEngine;

public class BobbySellingBox : MonoBehaviour
{
	public float forceDeMultiplierDeRejet;

	private void OnTriggerEnter(Collider col)
	{
		// Looks on the collider's own object, not on its rigidbody root.
		Ressource _ressource = col.gameObject.GetComponent<Ressource>();
		if (_ressource != null)
		{
			if (_ressource.Type == "Bobby")
			{
				PoolingManager.Create(GameSystemScript.Instance.MainParticule[0], _ressource.transform.position, Quaternion.identity, Clusters.Particle, false);
				_ressource.gameObject.SetActive(false);
				GameSystemScript.Instance.ClaimStarterPack(_ressource.gameObject);
				GetComponentInParent<Announcer>().NextAnnounce();
				GetComponent<Animator>().SetTrigger("EndAnim");
			}
			else
			{
				Vector3 force = new Vector3(Random.Range(0.2f, 0.5f), 2, Random.Range(0.2f, 0.5f));
				col.attachedRigidbody.AddForce(force * forceDeMultiplierDeRejet);
				PoolingManager.Create(GameSystemScript.Instance.MainParticule[1], transform.position, Quaternion.identity, Clusters.Particle, false);
			}
		}
	}

	public void tellMasterScriptToStopMe()
	{
		gameObject.SetActive(false);
	}
}
