/*
 * Holds the Dude assigned to this cell.
 */
using UnityEngine;

public class DudeCell : MonoBehaviour
{
	public Dude occupant;
}
