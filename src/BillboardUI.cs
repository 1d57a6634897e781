/*
 * Pooled billboard that pops in by scaling up from zero and keeps its forward axis turned along
 * the line from the main camera. Kill shrinks it out and then returns it to the Particle pool.
 */
using DG.Tweening;
using UnityEngine;

public class BillboardUI : SpawnableObject
{
	private void Start()
	{
		this._head = Camera.main.transform;
		this.baseScale = base.transform.localScale;
		base.transform.localScale = Vector3.zero;
		base.transform.DOScale(this.baseScale, 0.5f);
	}

	public override void Reset()
	{
		// Detaches Delete from an earlier Kill tween, so a shrink still running when the object is
		// reused cannot send it back to the pool.
		this.tween.onComplete -= this.Delete;
		base.transform.localScale = Vector3.zero;
		base.transform.DOScale(this.baseScale, 0.5f);
	}

	public void Kill()
	{
		this.tween = base.transform.DOScale(Vector3.zero, 0.5f);
		this.tween.onComplete += this.Delete;
	}

	public void Delete()
	{
		PoolingManager.Delete(base.gameObject, Clusters.Particle);
	}

	private void Update()
	{
		Vector3 fromHead = base.transform.position - this._head.position;
		// Lerping by deltaTime times 10 eases the turn: at 60 fps each frame covers about a sixth
		// of the remaining angle.
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(fromHead, Vector3.up), Time.deltaTime * 10f);
	}

	private Transform _head;

	private Tween tween;

	private Vector3 baseScale;
}
