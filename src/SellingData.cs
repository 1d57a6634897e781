/*
 * A plain record of one wanted object and its price figures.
 */
using UnityEngine;

public class SellingData
{
	public GameObject wantedObject;
	internal bool boughtToday;
	public int amountWanted;
	public int cigaretteValue;
	public int percentageValue;
	internal Sprite iconToDisplay;
}
