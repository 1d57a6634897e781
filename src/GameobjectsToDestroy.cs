using UnityEngine;

public class GameobjectsToDestroy
{
	public GameObject ObjectstoDestroy;

	public float timeLeft;
}
