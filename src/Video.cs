/*
 * Plays a URL video as a material override on this object's mesh and hides or shows it by flipping
 * its local z between two tiny offsets. FirstPlay primes a clip by playing it until a frame
 * arrives and then pausing, unless Play has run first. Only one instance holds the preload slot at
 * a time: Preload stops the previous holder's player, and OnDestroy clears the slot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class Video : MonoBehaviour
{
	private void OnDestroy()
	{
		if (Video.videoPreload == this)
		{
			Video.videoPreload = null;
		}
	}

	public void Prepare(string path)
	{
		base.transform.localPosition = Video.hidden;
		this.video = base.gameObject.AddComponent<VideoPlayer>();
		this.video.source = VideoSource.Url;
		this.video.playOnAwake = false;
		this.video.waitForFirstFrame = false;
		this.video.isLooping = false;
		this.video.renderMode = VideoRenderMode.MaterialOverride;
		this.video.skipOnDrop = true;
		this.video.targetMaterialRenderer = base.GetComponent<MeshRenderer>();
		this.video.audioOutputMode = VideoAudioOutputMode.None;
		this.video.url = path;
		// Clips whose path contains one of these names are primed right away.
		if (path.Contains("BlackRoll") || path.Contains("WhiteRoll") || path.Contains("ShortIntro"))
		{
			base.StartCoroutine(this.FirstPlay());
		}
	}

	public void Preload()
	{
		if (Video.videoPreload != null)
		{
			Video.videoPreload.video.Stop();
		}
		Video.videoPreload = this;
		base.StartCoroutine(this.FirstPlay());
	}

	private IEnumerator FirstPlay()
	{
		this.video.Play();
		while (!this.prepared && this.video.frame == 0L)
		{
			yield return null;
		}
		if (!this.prepared)
		{
			this.video.Pause();
			this.prepared = true;
		}
	}

	public void Loop()
	{
		this.video.isLooping = true;
	}

	public void Play()
	{
		// Rewinds and plays; setting prepared keeps a pending FirstPlay from pausing this
		// playback.
		this.video.frame = 0L;
		this.video.Play();
		this.prepared = true;
		base.transform.localPosition = Video.visible;
	}

	public void Pause()
	{
		this.video.Pause();
		base.transform.localPosition = Video.hidden;
	}

	public void Unpause()
	{
		this.video.Play();
		base.transform.localPosition = Video.visible;
	}

	public bool prepared;

	private VideoPlayer video;

	private static Vector3 hidden = new Vector3(0f, 0f, 0.0001f);

	private static Vector3 visible = new Vector3(0f, 0f, -0.0001f);

	private static Video videoPreload = null;
}
