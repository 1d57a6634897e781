/*
 * Pooled particle halo that drifts around a rigidbody with Brownian motion while that body stays
 * kinematic and active. It then stops emitting and returns to the Particle pool three seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Klak.Motion.BrownianMotion))]
public class HaloScript : SpawnableObject 
{
	public Rigidbody rb;

	private Klak.Motion.BrownianMotion motion;
	private ParticleSystem particle;

	public void Init(Rigidbody rigid)
	{
		motion = GetComponent<Klak.Motion.BrownianMotion>();
		particle = GetComponentInChildren<ParticleSystem>();
		motion.TargetObj = rigid.transform;
		motion.Initialize();
		rb = rigid;
		StartCoroutine(Stop());
	}

	IEnumerator Stop()
	{
		// Polls once per frame; a destroyed body also ends the wait.
		while (rb != null && rb.isKinematic && rb.gameObject.activeSelf)
		{
			yield return null;
		}
		motion.TargetObj = null;
		if (particle != null) { particle.Stop(); }
		yield return new WaitForSeconds(3);
		PoolingManager.Delete(this.gameObject, Clusters.Particle);
	}
}
