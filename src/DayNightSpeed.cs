/*
 * Orbits the object around the world origin about the x axis at daynightSpeed degrees per second
 * while keeping it facing the origin.
 */
using UnityEngine;

public class DayNightSpeed : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.transform.RotateAround(Vector3.zero, Vector3.right, this.daynightSpeed * Time.deltaTime);
		base.transform.LookAt(Vector3.zero);
	}

	public float daynightSpeed;
}
