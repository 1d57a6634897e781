/*
 * Serializable record of a craftable item's name, type, sprite, collider vector, feedback strings,
 * particle objects and steps.
 */
using System;
using UnityEngine;

[Serializable]
public class CraftableObject
{
    public String Name;
    public String Type;
    public GameObject Sprite;
    public Vector3 Collider;
    public String[] Feedback;
    public GameObject[] ParticleFeedback;
    public String[] Steps;
}
