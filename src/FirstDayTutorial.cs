/*
 * Runs the faery helper only on the first day. It gives GuidanceSpawner its target and hooks
 * startFaeryHelper to OnFirstDay; on any other day it destroys itself.
 */
using UnityEngine;

public class FirstDayTutorial : MonoBehaviour 
{
	public GameObject target;

	// Use this for initialization
	void Start () 
	{
		if (!GameSystemScript.Instance.FirstDay)
		{
			Destroy(gameObject);
			return;
		}
		GuidanceSpawner.Instance.targetFaery = target;
		GameSystemScript.Instance.OnFirstDay.AddListener(GuidanceSpawner.Instance.startFaeryHelper);
		GameSystemScript.Instance.DayNightTrigger.AddListener(StopHelper);
	}
	
	public void StopHelper()
	{
		// DayNightTrigger can fire while it is still the first day. The helper is unhooked and
		// stopped only once FirstDay is false.
		if (GameSystemScript.Instance.FirstDay) { return; }
		GameSystemScript.Instance.OnFirstDay.RemoveListener(GuidanceSpawner.Instance.startFaeryHelper);
		GameSystemScript.Instance.DayNightTrigger.RemoveListener(StopHelper);
		GuidanceSpawner.Instance.stopFaeryHelper();
	}
}
