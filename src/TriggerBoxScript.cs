/*
 * Links a grabbable box to its BoxScript, bs. Init must run before Update; it caches components,
 * moves the center of mass to the box collider's center and needs a child named "Highlight".
 * Trigger contacts are passed on to bs.ObjectManagement.
 */
using NewtonVR;
using UnityEngine;

public class TriggerBoxScript : MonoBehaviour
{
	public void Init()
	{
		this.hl = base.GetComponent<HighlightRecipe>();
		this.Obj = base.GetComponent<NVRInteractableItem>();
		this.rb = base.GetComponent<Rigidbody>();
		this.boxCollider = base.GetComponent<BoxCollider>();
		this.rb.centerOfMass = this.boxCollider.center;
		this.hl.highlight = base.transform.Find("Highlight").gameObject;
	}

	private void Update()
	{
		if (this.hl.isShow && this.Obj.HoveringHand.HoldButtonDown)
		{
			this.bs.spawnObject(true);
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		this.bs.ObjectManagement(col);
	}

	[HideInInspector]
	public BoxScript bs;

	[HideInInspector]
	public NVRInteractableItem Obj;

	private HighlightRecipe hl;

	private Rigidbody rb;

	private BoxCollider boxCollider;
}
