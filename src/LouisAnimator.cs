/*
 * Adds to Louis's animator a repeating whistle sound with a 5-second whistling talk state.
 */
using UnityEngine;

public class LouisAnimator : CharacterAnimator
{
    float coughTimer = 15f;

    protected override void Update()
    {
        base.Update();

        coughTimer -= Time.deltaTime;

        if(coughTimer <= 0f)
        {
            // The first whistle comes after 15 seconds, and each later one after a random 15 to 20
            // seconds.
            coughTimer = Random.Range(15f, 20f);
            TriggeredSpecificAnim();
        }
    }

    public override void TriggeredSpecificAnim()
    {
        AkSoundEngine._PostEvent("Play_Vo_RandomGuard_Wistlel", gameObject);
        npc.PonctualAction(TalkStatus.Whistling, 5f);
    }
}
