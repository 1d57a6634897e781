/*
 * Poses background characters at start and randomises the looks of those flagged isRandom.
 */
using UnityEngine;

[System.Serializable]
public class staticDude
{
    public Animator animator;
    public string trigger;
    public bool isRandom;
}

public class StaticDudeManager : MonoBehaviour
{
    public staticDude[] staticDudes;

    void Start()
    {
        foreach (staticDude dude in staticDudes)
        {
            // trigger names a bool parameter, set true alongside isWalking false.
            dude.animator.SetBool(dude.trigger, true);
            dude.animator.SetBool("isWalking", false);

            if (dude.isRandom)
                dude.animator.transform.parent.GetComponent<CharacterRandomizer>().RandomizeAppearance();
        }
    }
}
