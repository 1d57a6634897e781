/*
 * Trader NPC that, when its jail-cell action runs, walks to the deal spot, waits until it has
 * nearly stopped, faces the spot and opens dealing with a hand animation. Setup waits for the
 * TraderMaster instance before linking itself to the trade script and refreshing prices and UI.
 * While dealing, Update keeps turning it toward the spot, and GoToEntrance ends the deal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Dealer : NPC
{
    [HideInInspector]
    public Animator hand;

    [HideInInspector]
    public bool isDealing;

    float timeBeforeReplacing;
    Transform currentDealSpot;

    public override void Initialize()
    {
        base.Initialize();
        eventIDModifier = "Merch";
        currentStatus = TalkStatus.Mumbling;
        // Requires a child named HandPivot that carries an Animator.
        hand = transform.Find("HandPivot").GetComponent<Animator>();
    }

    public override void Setup()
    {
        base.Setup();
        StartCoroutine(JsuisÉcoeuréDesProblèmesDOrdreDInitialisation());
	}

    IEnumerator JsuisÉcoeuréDesProblèmesDOrdreDInitialisation()
    {
        // Polls once per frame until the instance exists, then registers this dealer with the
        // trade script.
        while(Jalvafen.TraderMaster.Instance == null)  {  yield return null;  }

        Jalvafen.TraderMaster.Instance.tradeScript.dealerNPC = this;
        DealerDatabase.Instance.PriceCalculationSequence();
        Jalvafen.TraderMaster.Instance.tradeScript.DealerRefreshUI(true);
        talking = false;
        isDealing = false;
    }
    protected override void Update()
    {
        // The whole base NPC update is skipped while the dealer is not dealing.
        if (!isDealing)
        {
            return;
        }

        base.Update();

        timeBeforeReplacing += Time.deltaTime;

        //maintain the dealer looking at you throughout the entire duration of the dealing assuming he already struck the dealing pose
        if (currentDealSpot != null)
        {
            // A dot product below 1 means any misalignment at all, so the dealer re-faces the spot
            // at most once every 3 seconds.
            if(Vector3.Dot(transform.forward.normalized, currentDealSpot.forward.normalized) < 1f && timeBeforeReplacing > 3f)
            {
                timeBeforeReplacing = 0f;
                StartCoroutine(pathfinding.LookToDir(currentDealSpot));
            }
        }
    }

    public override void JailCellAction(Transform pos)
    {
        // Ignored while dealing, so a repeat arrival does not restart the deal.
        if(isDealing)
        {
            return;
        }
        StartCoroutine(PrepareToDeal(pos));
    }

    public IEnumerator PrepareToDeal(Transform dealSpot)
    {
        currentDealSpot = dealSpot;
        pathfinding.GoTo(dealSpot.position);
        pathfinding.Stop();

        // Waits until the speed drops to 0.1 or less before facing the spot and starting the deal.
        while(pathfinding.agent.velocity.magnitude > 0.1f)
        {
            yield return null;
        }

        StartCoroutine(pathfinding.LookToDir(dealSpot));
        currentStatus = TalkStatus.Welcome;
        talkTimer = 0f;
        talking = true;
        isDealing = true;
        hand.SetTrigger("Arrival");
    }

    public override void GoToEntrance()
    {
        currentDealSpot = null;
        isDealing = false;
        base.GoToEntrance();
        // talking is cleared after the base call, which overrides anything the base sets.
        talking = false;
    }

    public void OpeningDeal()
    {
        chanim.SetAnimState(Status.happy, true, 1f, false, Status.idle);
        currentStatus = TalkStatus.Mumbling;
        // Depart pairs with the Arrival trigger that is set when dealing starts.
        hand.SetTrigger("Depart");
    }
}
