/*
 * Serializable data holder, editable in the Inspector, grouping these tutorial fields.
 */
using UnityEngine;

[System.Serializable]
public class TutorialTextInfos
{
	public string name;
	public int steps;
	public int introLines;
	public int firstID;
	public string[] texts;
}
