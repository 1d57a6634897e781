/*
 * Holds named groups of GameObjects as inspector-editable data.
 */
using UnityEngine;

[System.Serializable]
public class VisualsStack
{
    public string Name;
    public GameObject[] objs;
}
public class AnnouncerVisualsBank : MonoBehaviour {

    public VisualsStack[] visuals;



}
