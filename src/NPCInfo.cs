/*
 * Serializable records describing NPC types: a shared name, model and move speed, with guard and
 * dude variants adding their own tuning.
 */
using UnityEngine;

[System.Serializable]
public class NPCInfo
{
    public string name;
    public GameObject model;
    public float moveSpeed;
}

[System.Serializable]
public class GardeInfo : NPCInfo
{
    public float pauseDurationModifier;
    /// <summary>
    /// Relative weight in NPCDatabase's random guard pick; only its share of the total matters.
    /// </summary>
    public float probWeight;
    public Gender gender;
    public bool hasFlashlight;
}

[System.Serializable]
public class DudeInfo : NPCInfo
{
    public float wanderDist;
    public float wanderDelay;
}
