/*
 * Tutorial entries with steps, resources, triggers, intro length and videos, kept in an array
 * editable in the inspector.
 */
using UnityEngine;
[System.Serializable]
public class Tutorial
{
    public string Name;
    public string[] Steps;
    public GameObject[] Resources;
    public string[] Triggers;
    public float IntroDuration;
    public string[] videos;
}

public class TutorialBank : MonoBehaviour
{
	public Tutorial[] TutorialDatabase;
}
