/*
 * Counts down on each Ressource inside this trigger. After destroyTime seconds of staying inside,
 * the object gets a particle effect spawned at its position and is returned to the object pool.
 * Leaving the trigger cancels its countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TheAbsoluteDestroyer : MonoBehaviour
{
	private void OnTriggerEnter(Collider col)
	{
		Ressource ressource = col.GetComponent<Ressource>();
		if (ressource != null)
		{
			// Each enter adds its own entry, so an object whose colliders enter several times is
			// listed more than once.
			this.gameObjectsToDestroyList.Add(new GameobjectsToDestroy
			{
				ObjectToDestroy = col.gameObject,
				timeLeft = this.destroyTime
			});
		}
	}

	private void OnTriggerExit(Collider col)
	{
		Ressource ressource = col.GetComponent<Ressource>();
		if (ressource != null)
		{
			// Removes every entry for the object, duplicates included; walking backward keeps
			// RemoveAt from skipping items.
			for (int i = this.gameObjectsToDestroyList.Count - 1; i > -1; i--)
			{
				if (this.gameObjectsToDestroyList[i].ObjectToDestroy == col.gameObject)
				{
					this.gameObjectsToDestroyList.RemoveAt(i);
				}
			}
		}
	}

	private void Update()
	{
		for (int i = this.gameObjectsToDestroyList.Count - 1; i > -1; i--)
		{
			this.gameObjectsToDestroyList[i].timeLeft -= Time.deltaTime;
			if (this.gameObjectsToDestroyList[i].timeLeft <= 0f)
			{
				PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], this.gameObjectsToDestroyList[i].ObjectToDestroy.transform.position, Quaternion.identity, Clusters.Particle, false);
				PoolingManager.Delete(this.gameObjectsToDestroyList[i].ObjectToDestroy, Clusters.Object);
				this.gameObjectsToDestroyList.RemoveAt(i);
			}
		}
	}

	public float destroyTime;

	private List<GameobjectsToDestroy> gameObjectsToDestroyList = new List<GameobjectsToDestroy>();
}
