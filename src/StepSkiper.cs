/*
 * A trigger zone that queues matching craft objects, waits Timer seconds for each, then sets its
 * target step, moves it to the Exit child and spawns a particle there. stepToChange and targetStep
 * are parallel arrays, so index i maps a Type to its new step, and targetStep must be at least as
 * long.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectToTransform
{
	public MainCraftScript mcs;
	public float timer;
	public string TargetStep;
}

public class StepSkiper : MonoBehaviour
{
	private List<ObjectToTransform> objects = new List<ObjectToTransform>();

	private void Start()
	{
		this.Exit = base.transform.Find("Exit").gameObject;
	}

	private void Update()
	{
		// Loops over a copy because finished entries are removed from the list during the loop.
		foreach (ObjectToTransform objectToTransform in this.objects.ToArray())
		{
			objectToTransform.timer -= Time.deltaTime;
			if (objectToTransform.timer <= 0f)
			{
				objectToTransform.mcs.SetCraftable(objectToTransform.TargetStep);
				objectToTransform.mcs.transform.position = this.Exit.transform.position;
				PoolingManager.Create(GameSystemScript.Instance.MainParticule[3], this.Exit.transform.position, Quaternion.identity, Clusters.Particle, false);
				this.objects.Remove(objectToTransform);
			}
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		MainCraftScript craft = col.GetComponent<MainCraftScript>();
		if (craft != null)
		{
			for (int i = 0; i < this.stepToChange.Length; i++)
			{
				// Every matching index adds an entry, so a Type listed twice queues the object
				// twice.
				if (craft.Type == this.stepToChange[i])
				{
					ObjectToTransform objectToTransform = new ObjectToTransform();
					objectToTransform.mcs = craft;
					objectToTransform.TargetStep = this.targetStep[i];
					objectToTransform.timer = this.Timer;
					this.objects.Add(objectToTransform);
				}
			}
		}
	}

	public string[] stepToChange;

	public string[] targetStep;

	public float Timer;

	public float speed;

	private GameObject Exit;
}
