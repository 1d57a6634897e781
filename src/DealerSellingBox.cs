using Jalvafen;
using UnityEngine;

// The box the dealer holds out while a deal is open (TraderMaster.boxAnim): what he buys from the player
// (DealerDatabase.itemsAchetesAuJoueur) is taken and counted to the player's side (DealerTradeScript.JustTraded),
// anything else, or anything given with no deal open, is pushed back.
public class DealerSellingBox : MonoBehaviour
{
	public float forceDeMultiplierDeRejet;

	private void OnTriggerEnter(Collider col)
	{
		if (col.attachedRigidbody == null)
		{
			return;
		}
		Ressource ressource = col.attachedRigidbody.gameObject.GetComponent<Ressource>();
		if (ressource == null)
		{
			return;
		}
		DealerTradeScript tradeScript = TraderMaster.Instance.tradeScript;
		BuyingData soldWhat = null;
		foreach (BuyingData data in DealerDatabase.Instance.itemsAchetesAuJoueur)
		{
			if (data.dealObject.GetComponent<Ressource>().Type == ressource.Type)
			{
				soldWhat = data;
				break;
			}
		}
		if (tradeScript.isDealing && soldWhat != null)
		{
			PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], ressource.transform.position, Quaternion.identity, Clusters.Particle, false);
			PoolingManager.Delete(ressource.gameObject, Clusters.Object);
			tradeScript.JustTraded(soldWhat, ressource.capacity);
		}
		else
		{
			Vector3 force = new Vector3(Random.Range(0.2f, 0.5f), 2, Random.Range(0.2f, 0.5f));
			col.attachedRigidbody.AddForce(force * forceDeMultiplierDeRejet);
			PoolingManager.Create(GameSystemScript.Instance.MainParticule[1], transform.position, Quaternion.identity, Clusters.Particle, false);
		}
	}
}
