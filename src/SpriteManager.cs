/*
 * On Reset, fires the child Animator's Reset trigger, but only when that animator exists, is
 * active and has a controller.
 */
using UnityEngine;

public class SpriteManager : SpawnableObject
{
	private void Awake()
	{
		this.anim = base.GetComponentInChildren<Animator>();
	}

	public override void Reset()
	{
		if (this.anim != null && this.anim.gameObject.activeSelf && this.anim.runtimeAnimatorController != null)
		{
			this.anim.SetTrigger("Reset");
		}
	}

	public override void ShutDown()
	{
	}

	private Animator anim;
}
