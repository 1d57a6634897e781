/*
 * Points a guidance arrow at the clock or at the Bobby menu object, chosen by feedback. Start and
 * pooled Reset both run Initialize, which spawns the arrow through GuidanceSpawner, and ShutDown
 * shrinks the arrow away.
 */
using System;
using UnityEngine;

public class AnnouncerVisual : SpawnableObject
{
	public override void Reset()
	{
		this.Initialize();
	}

	private void Start()
	{
		this.Initialize();
	}

	private void Initialize()
	{
		if (this.feedback == Arrowfeedback.nothing)
		{
			return;
		}
		// Any other value matches no case, so _fbPos keeps its previous value, which is zero on
		// first use.
		switch (this.feedback)
		{
		case Arrowfeedback.Clock:
			this._fbPos = UnityEngine.Object.FindObjectOfType<ClockScript>().transform.position;
			break;
		case Arrowfeedback.Bobby:
			this._fbPos = UnityEngine.Object.FindObjectOfType<BobbyReturnToMenu>().transform.position;
			break;
		}
		this._billboard = GuidanceSpawner.Instance.SpawnArrowHelper(this._fbPos);
	}

	public override void ShutDown()
	{
		if (this.feedback == Arrowfeedback.nothing || this._billboard == null)
		{
			return;
		}
		this._billboard.Kill();
	}

	public Arrowfeedback feedback;

	private Vector3 _fbPos;

	private BillboardUI _billboard;
}
