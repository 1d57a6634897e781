/*
 * Swings this object through a half-turn each day and each night, following the shared game
 * clock's progress ratios, and switches the child light's colour at each phase change.
 */
using UnityEngine;

public class DayNightCycleV2 : MonoBehaviour
{
	private void Start()
	{
		this._light = base.GetComponentInChildren<Light>();
	}

	private void Update()
	{
		if (GameSystemScript.Instance.nightTime)
		{
			// The two flags make the colour assignment happen once per switch instead of every
			// frame.
			if (!this.NightSet)
			{
				this.NightSet = true;
				this.DaySet = false;
				this._light.color = this.Nightcolor;
			}
			// A ratio of 0 gives a pitch of -90 and 0.5 gives 0, with the yaw fixed at -89.
			base.transform.rotation = Quaternion.Euler(-90f + 180f * GameSystemScript.Instance.ratioAvancementNuit, -89f, 0f);
			return;
		}
		if (!this.DaySet)
		{
			this.NightSet = false;
			this.DaySet = true;
			this._light.color = this.DayColor;
		}
		base.transform.rotation = Quaternion.Euler(-90f + 180f * GameSystemScript.Instance.ratioAvancementJour, -89f, 0f);
	}

	private Light _light;

	private bool DaySet;

	private bool NightSet;

	public Color DayColor;

	public Color Nightcolor;
}
