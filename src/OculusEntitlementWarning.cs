/*
 * Hides its own GameObject as soon as it starts.
 */
using UnityEngine;

public class OculusEntitlementWarning : MonoBehaviour
{
	void Start ()
	{
		gameObject.SetActive(false);
	}
}
