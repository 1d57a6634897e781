/*
 * A character animator that, on top of the base update, makes its NPC cough every 15 to 20
 * seconds, the first time after 15, through PonctualAction and a direct cough event.
 */
using UnityEngine;

public class PaulAnimator : CharacterAnimator
{
    float coughTimer = 15.0f;

    protected override void Update()
    {
        base.Update();

        // Countdown before coughing
        coughTimer -= Time.deltaTime;

        if(coughTimer <= 0.0f)
        {
            coughTimer = Random.Range(15.0f, 20.0f);
            TriggeredSpecificAnim();
        }
    }

    public override void TriggeredSpecificAnim()
    {
        npc.PonctualAction(TalkStatus.Coughing, 5.0f);
        AkSoundEngine._PostEvent("Play_Vo_RandomGuardMen_Cough", gameObject);
    }
}
