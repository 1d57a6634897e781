/*
 * Returns the first transform under a parent, the parent included, whose name matches exactly;
 * returns null if none does.
 */
using UnityEngine;

public class Utilities {

	public Utilities() {}

	public static Transform FindInChildren(Transform theParent, string name) {
		
		Transform[] trs= theParent.GetComponentsInChildren<Transform>();
		foreach(Transform t in trs)
		{
			if(name == t.name)
			{
				return t;
			}
		}
		return null;
	}
}
