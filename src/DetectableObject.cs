/*
 * Follows the Hideout-tagged trigger this object currently touches and registers with the
 * PoolingManager while enabled. isHidden is true only when both opposite corners of the solid
 * collider's bounds lie inside that hideout's bounds.
 */
using UnityEngine;

public class DetectableObject : MonoBehaviour
{
	[HideInInspector]
	public Collider Hideout;
	Collider col;
	const string HideoutTag = "Hideout";

	[HideInInspector]
	public bool isHidden { get { return Hideout != null && Hideout.bounds.Contains(col.bounds.center + col.bounds.extents) && Hideout.bounds.Contains(col.bounds.center - col.bounds.extents); } }

	void OnEnable ()
	{
		PoolingManager.Pool.AddDetectableObject (this);
	}
	void OnDisable ()
	{
		PoolingManager.Pool.RemoveDetectableObject (this);
	}

	void Start ()
	{
		Collider[] cols = GetComponents<Collider> ();

		// The last non-trigger collider found wins.
		foreach (Collider col in cols)
		{
			if (!col.isTrigger)
				this.col = col;
		}
	}

	void OnTriggerStay (Collider other)
	{
		if (other.tag == HideoutTag)
		{
			Hideout = other;
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.tag == HideoutTag)
		{
			// Any hideout exit clears the reference, even if another hideout still overlaps.
			Hideout = null;
		}
	}
}
