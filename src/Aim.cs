/*
 * Turns the object to face the object tagged MainCamera each time it is enabled.
 */
using UnityEngine;

public class Aim : MonoBehaviour
{
	private Transform target;

	void OnEnable()
	{
		target = GameObject.FindGameObjectWithTag("MainCamera") .transform;
		transform.forward = (target.position - transform.position) .normalized;
	}
}
