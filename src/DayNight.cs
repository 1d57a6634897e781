/*
 * Deactivates the object below height -15 and activates it above it; at exactly -15 nothing
 * changes.
 */
using UnityEngine;

public class DayNight : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (base.transform.position.y < -15f)
		{
			base.gameObject.SetActive(false);
		}
		if (base.transform.position.y > -15f)
		{
			base.gameObject.SetActive(true);
		}
	}
}
