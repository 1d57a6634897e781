/*
 * Pairs an object with the seconds left before TheAbsoluteDestroyer removes it.
 */
using UnityEngine;

public class GameobjectsToDestroy
{
	public GameObject ObjectToDestroy;

	public float timeLeft;
}
