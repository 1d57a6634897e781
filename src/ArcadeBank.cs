/*
 * Holds the arcade item prefabs and asks MainSpawnerManager to spawn random batches from them.
 * Spawning mirrors the spawner's start and finish events, so AskForStock does nothing while a
 * spawn runs or outside night time. StartArcade waits five seconds before the first batch and then
 * sets hasStarted.
 */
using UnityEngine;

public class ArcadeBank : MonoBehaviour 
{
	[HideInInspector]
	public bool hasStarted = false;

	public  GameObject[] bank;
	private bool Spawning;
	public int numberPerPulledLever = 5;

	private void Start() 
	{
		Spawning = false;
		MainSpawnerManager.Instance.OnSpawningObject += OnSpawningObjectHandler;
		MainSpawnerManager.Instance.OnFinishedSpawningObject += OnFinishedSpawningObjectHandler;
		MainSpawnerManager.Instance.OnFinishedMassSpawning += OnFinishedSpawningObjectHandler;
		if (!GameSystemScript.Instance.ArcadeMode )
		{
			// Disabling the component stops its Unity update callbacks, but the spawner event
			// handlers above stay subscribed.
			this.enabled = false;
		}
	}

    void OnSpawningObjectHandler()
    {
		Spawning = true;
    }

	void OnFinishedSpawningObjectHandler()
	{
		Spawning = false;
	}

    public void StartArcade()
	{
		StartCoroutine(DelayedStartArcade());
	}

	public void AskForStock()
	{
		if (!Spawning && GameSystemScript.Instance.nightTime)
		{
			MainSpawnerManager.Instance.SpawnRandomFromArray(numberPerPulledLever, bank, Clusters.Object);
		}
	}
	
	System.Collections.IEnumerator DelayedStartArcade()
	{
		yield return new WaitForSeconds(5f);
		MainSpawnerManager.Instance.SpawnRandomFromArray(numberPerPulledLever, bank, Clusters.Object);
		hasStarted = true;
	}
}
