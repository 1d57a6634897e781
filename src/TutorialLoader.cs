/*
 * Held pickup that starts a tutorial. While it is held with the secondary button pressed in
 * daytime, its sprite shakes harder for timeToShake seconds. It then plays a sound, spawns a
 * particle, starts tutorialToLoad and returns itself to the pool.
 */
using System;
using NewtonVR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialLoader : Ressource
{
	protected override void Start()
	{
		base.Start();
		this.time = this.timeToShake;
		this.sp = base.transform.Find("Sprite").gameObject;
		this.BaseSpPos = this.sp.transform.localPosition;
		this.openingSound = AkSoundEngine.GetIDFromString("Play_Sfx_Stinger_Rewardgift");
		this.setLoader(this.tutorialToLoad);
	}

	public void setLoader(string tutorial)
	{
		this.tutorialToLoad = tutorial;
		// ReferenceEquals checks for plain C# null and skips Unity's overloaded equality, so the
		// lookup runs only while the field was never assigned.
		if (object.ReferenceEquals(this.img, null))
		{
			this.img = base.GetComponentInChildren<Image>();
		}
		if (object.ReferenceEquals(this.item, null))
		{
			this.item = base.GetComponent<NVRInteractableItem>();
		}
		this.refreshHint();
		// Re-applies the hint whenever DayNightTrigger fires.
		GameSystemScript.Instance.DayNightTrigger.AddListener(this.refreshHint);
		this.img.sprite = ObjectDatabase.Instance.findTexture(tutorial);
	}

	public void refreshHint()
	{
		this.item.setTutorialLoaderHint(this.tutorialToLoad);
	}

	public override void Reset()
	{
		base.Reset();
		this.item.Rigidbody.isKinematic = false;
	}

	protected override void Update()
	{
		base.Update();
		if (this.item.IsAttached && this.item.AttachedHand.SecondaryButtonPressed && !GameSystemScript.Instance.nightTime)
		{
			this.time -= Time.deltaTime;
			Vector3 shakeOffset = new Vector3(UnityEngine.Random.Range(-1, 2), UnityEngine.Random.Range(-1, 2), UnityEngine.Random.Range(-1, 2));
			// Random.Range on ints excludes its maximum, so each axis moves by -1, 0 or 1, scaled
			// by the elapsed time times 0.008. For example, timeToShake 2 with 0.5 s left gives
			// 1.5 × 0.008 = 0.012.
			this.sp.transform.localPosition = this.BaseSpPos + shakeOffset * ((this.timeToShake - this.time) * 0.008f);
			if (this.time <= 0f)
			{
				AkSoundEngine._PostEvent(this.openingSound, base.gameObject);
				PoolingManager.Create(this.Particle, base.transform.position, Quaternion.identity, Clusters.Particle, false);
				GameSystemScript.Instance.StartTutorial(this.tutorialToLoad);
				PoolingManager.Delete(base.gameObject, Clusters.Object);
			}
		}
		else if (this.timeToShake != this.time)
		{
			// Letting go, releasing the button or nightfall restarts the countdown and recenters
			// the sprite.
			this.time = this.timeToShake;
			this.sp.transform.localPosition = this.BaseSpPos;
		}
	}

	public float timeToShake;

	public GameObject Particle;

	public string tutorialToLoad;

	private Image img;

	private GameObject sp;

	private Vector3 BaseSpPos;

	private NVRInteractableItem item;

	private float time;

	private uint openingSound;
}
