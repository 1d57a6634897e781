/*
 * Buy-back box for arcade mode. A resource entering the trigger is sold if DealerDatabase lists a
 * BuyingData for its Type: the sale pays arcade money, shows a value popup and pools the object.
 * Otherwise a loose interactable resource is pushed back out with a particle effect. Outside
 * arcade mode the box deactivates itself on Start.
 */
using UnityEngine;

public class ArcadeSellingBox : MonoBehaviour 
{
	private string[] typeObjetsCompletes;
	public float forceDeMultiplierDeRejet;
	private bool jeLacheteTu;
	private BuyingData soldWhat = new BuyingData();

	private void Start() 
	{
		GameObject[] completedObjects = ObjectDatabase.Instance.GetCompletedsObj();
		typeObjetsCompletes = new string[completedObjects.Length];
		for (int i = 0; i < completedObjects.Length; i++) 
		{
			if (completedObjects[i] != null) 
			{
				typeObjetsCompletes[i] = completedObjects[i].GetComponent<Ressource>().Type;
			}
		}

		if (!GameSystemScript.Instance.ArcadeMode )
		{
			this.gameObject.SetActive(false);
		}
	}

	private void OnTriggerEnter(Collider col) 
	{
		// Reads components from the rigidbody's object, so a hit on any child collider reaches the
		// Ressource on the body.
		if (col.attachedRigidbody != null) 
		{
			Ressource ressource = col.attachedRigidbody.gameObject.GetComponent<Ressource>();
			NewtonVR.NVRInteractableItem NVRItem = col.attachedRigidbody.gameObject.GetComponent<NewtonVR.NVRInteractableItem>();
			if (ressource != null) 
			{
				jeLacheteTu = false;
				int argent = 0;				

				// The flag and the match are reset for each entry, so data from a previous sale
				// cannot carry over.
				soldWhat = new BuyingData();
				regardeSiJeLacheteTu(ressource.Type);
				if (jeLacheteTu) 
				{
					// Price is column 1 of the type's TabReader row times 10, scaled by
					// percentageValue percent and by capacity, then rounded. Example: property 4,
					// 50 percent, capacity 1.5 gives 40 × 50 × 0.01 × 1.5 = 30.
					argent = ((int)TabReader.Instance.GetProperty(ressource.Type, 1) * 10);
					argent = (int)Mathf.Round(argent * soldWhat.percentageValue *0.01f * ressource.capacity);
					GameSystemScript.Instance.arcadeTrade(argent); // trade vers argent vers gestion
					particulesSellSpawn(ressource.gameObject, argent);
				}
				else if (NVRItem != null && !NVRItem.IsAttached)
				{
					// Only a released item is pushed; one still attached to a hand is left alone.
					Vector3 force = new Vector3(Random.Range(0.2f, 0.5f), 2, Random.Range(0.2f, 0.5f));
					col.attachedRigidbody.AddForce(force * forceDeMultiplierDeRejet);
					PoolingManager.Create(GameSystemScript.Instance.MainParticule[1], transform.position, Quaternion.identity, Clusters.Particle, false);
				}
			}
		}
	}

	void regardeSiJeLacheteTu(string res)
	{
		// The first BuyingData whose dealObject has the same Type wins, and the search stops
		// there.
		foreach (BuyingData data in DealerDatabase.Instance.itemsAchetesAuJoueur) 
		{
			if (data.dealObject.GetComponent<Ressource>().Type == res) 
			{
				soldWhat = data;
				jeLacheteTu = true;
				break;
			}
		}
	}


	/// <summary>
	/// Spawns the value popup at the item. Unless skipDestroy is set, it then returns the item to
	/// the Meuble cluster if it has a Meuble component, and to the Object cluster otherwise.
	/// </summary>
	private void particulesSellSpawn(GameObject item, int valeur, bool skipDestroy = false) 
	{
		GameObject particules;
		Meuble meuble = item.GetComponent<Meuble>();

		particules = PoolingManager.Create(GameSystemScript.Instance.MainParticule[2], item.transform.position, Quaternion.identity, Clusters.Particle, false);
		CameraLookAt cameraLA = particules.GetComponentInChildren<CameraLookAt>();
		cameraLA.Numerique("" + valeur);
		if (!skipDestroy)
		{
			if (meuble != null)
			{
				PoolingManager.Delete(item, Clusters.Meuble);
			}
			else
			{
				PoolingManager.Delete(item, Clusters.Object);
			}
		}
	}
}
