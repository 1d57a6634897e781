/*
 * Opens and closes a flow child, made of a trigger collider and a particle effect, with optional
 * start and stop sound events. The flow is driven by one of three actions: a toggled button,
 * shaking the object while it is tipped, or twisting it away from BaseRotation. Awake caches the
 * parts and starts the flow closed, OnEnable and OnDisable reset it to closed, and UnleashTheFlow
 * checks the action every frame.
 */
using System;
using UnityEngine;

public class RessourceFlow : MonoBehaviour
{
	private void Awake()
	{
		this.rb = base.GetComponent<Rigidbody>();
		this.col = this.flow.GetComponentInChildren<BoxCollider>();
		this.particles = this.flow.GetComponentInChildren<ParticleSystem>();
		// OnEnable reads col and particles, so they must be cached here first.
		this.col.enabled = false;
		this.particles.gameObject.SetActive(false);
	}

	private void Update()
	{
		this.UnleashTheFlow();
	}

	private void OnEnable()
	{
		this.buttonPress = false;
		if (this.Action == actionType.button)
		{
			this.mesh.gameObject.SetActive(false);
		}
		this.col.enabled = false;
		this.particles.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		if (this.FlowEndSound != string.Empty && this.particles.isPlaying)
		{
			AkSoundEngine._PostEvent(this.FlowEndSound, base.gameObject);
		}
		this.col.enabled = false;
		this.particles.gameObject.SetActive(false);
	}

	private void UnleashTheFlow()
	{
		// Measures yaw as a distance from 180, so a yaw of 200 gives 20 and a yaw of 100 gives 80.
		this.ActualRotation = Mathf.Abs(base.transform.rotation.eulerAngles.y - 180f);
		// While the button is latched on, this branch only opens the flow once; when it is
		// released, control falls through to the closing branch.
		if (this.Action == actionType.button && this.buttonPress)
		{
			if (!this.col.enabled)
			{
				this.mesh.gameObject.SetActive(true);
				this.col.enabled = true;
				if (!this.particles.gameObject.activeSelf)
				{
					this.particles.gameObject.SetActive(true);
				}
				this.particles.Play();
				return;
			}
		}
		else
		{
			// Shake needs the up vector's y below -0.2 (tipped over) and a speed above 0.5; when
			// either fails, the closing branch runs.
			if (this.Action == actionType.shake && base.transform.up.y < -0.2 && this.rb.velocity.magnitude > 0.5)
			{
				this.shake();
				return;
			}
			// Twist opens the flow when the measured angle differs from BaseRotation by more than
			// 50 degrees.
			if (this.Action == actionType.twist && Mathf.Abs(this.ActualRotation - this.BaseRotation) > 50f)
			{
				if (!this.col.enabled)
				{
					this.col.enabled = true;
					if (!this.particles.gameObject.activeSelf)
					{
						this.particles.gameObject.SetActive(true);
					}
					this.particles.Play();
					if (this.FlowBeginSound != string.Empty)
					{
						AkSoundEngine._PostEvent(this.FlowBeginSound, base.gameObject);
						return;
					}
				}
			}
			else if (this.col.enabled)
			{
				this.col.enabled = false;
				this.particles.Stop();
				if (this.Action == actionType.button)
				{
					this.mesh.gameObject.SetActive(false);
				}
				if (this.FlowEndSound != string.Empty)
				{
					AkSoundEngine._PostEvent(this.FlowEndSound, base.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// The first call only opens the flow. Later calls stretch the collider down to the first hit
	/// on mask within 0.15, and repost the start sound every 0.2 seconds of shaking.
	/// </summary>
	private void shake()
	{
		if (!this.col.enabled)
		{
			this.col.enabled = true;
			if (!this.particles.gameObject.activeSelf)
			{
				this.particles.gameObject.SetActive(true);
			}
			this.particles.Play();
			return;
		}
		Vector3 down = new Vector3(0f, -1f, 0f);
		// Faces the flow's forward axis straight up, so the collider's local -z runs downward.
		this.flow.transform.LookAt(this.flow.transform.position - down);
		RaycastHit raycastHit;
		if (Physics.Raycast(this.flow.transform.position, down, out raycastHit, 0.15f, this.mask))
		{
			this.col.size = new Vector3(0.05f, 0.05f, raycastHit.distance);
			// A hit at 0.1 gives a box 0.1 long centred 0.05 below, so it spans from the spout to
			// the surface.
			this.col.center = new Vector3(0f, 0f, raycastHit.distance * -0.5f);
		}
		else
		{
			this.col.size = new Vector3(0.05f, 0.05f, 0.15f);
			this.col.center = new Vector3(0f, 0f, -0.075f);
		}
		this.timer += Time.deltaTime;
		if (this.timer > 0.2f)
		{
			this.timer = 0f;
			if (this.FlowBeginSound != string.Empty)
			{
				AkSoundEngine._PostEvent(this.FlowBeginSound, base.gameObject);
			}
		}
	}

	public void ButtonPressed()
	{
		// Each call flips the latch, so presses alternate between open and close, and the start
		// sound posts on both.
		this.buttonPress = !this.buttonPress;
		if (this.FlowBeginSound != string.Empty)
		{
			AkSoundEngine._PostEvent(this.FlowBeginSound, base.gameObject);
		}
	}

	public actionType Action;

	public GameObject flow;

	private BoxCollider col;

	private ParticleSystem particles;

	private Rigidbody rb;

	internal bool buttonPress;

	private float timer;

	internal float BaseRotation;

	internal float ActualRotation;

	public string FlowBeginSound;

	public string FlowEndSound;

	public MeshRenderer mesh;

	public LayerMask mask;
}
