/*
 * Reports hidden only while triggers tagged Collider1 and Collider2 are both inside; the stay
 * callbacks set the flags and Update combines them.
 */
using UnityEngine;

public class Hideout : MonoBehaviour
{
	[HideInInspector]
	public bool isHidden;
	[HideInInspector]
	public bool halfHidden1, halfHidden2;
	
	void Update ()
	{
		if (halfHidden1 && halfHidden2)
		{
			isHidden = true;
		}
		else
		{
			isHidden = false;
		}
	}

	void OnTriggerStay (Collider col)
	{
		if (col.gameObject.tag == "Collider1")
		{
			halfHidden1 = true;
		}
		if (col.gameObject.tag == "Collider2")
		{
			halfHidden2 = true;
		}
	}

	void OnTriggerExit ()
	{
		// Any exit clears both halves, and OnTriggerStay sets them again next physics step.
		halfHidden1 = false;
		halfHidden2 = false;
	}
}
