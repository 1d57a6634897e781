/*
 * Runs the dealer's job screen on the tablet. Initialize creates three job windows and sets up the
 * tier display. CompleteJob takes the job's items from the player's stuff, records statistics and
 * gives the reward. It then either refreshes the panels or, when the tier went up, opens the
 * new-tier window. The new-tier window spawns one gift per tier bonus and per unlock, counts them
 * down through CheckGiftCount, and closes through CloseNewTierWindow, which runs every refresh.
 * Initialize must run before SetJobBubbles or RefreshObjectives, since jobWrappers is only created
 * there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Jalvafen;
using UnityEngine;

public class DealerJobScript : MonoBehaviour
{
	[HideInInspector]
	public TraderMaster tablet;

	private DealerDatabase databaseScript;

	public GameObject JobWindow;

	public GameObject repRewardTemplate;

	public GameObject Halo;

	[HideInInspector]
	public int prisonID;

	[HideInInspector]
	public int localActiveObjectsCount;

	[HideInInspector]
	public bool activeObjectCheck;

	private int GiftCount;

	public TextMeshProUGUI NewTierTxt;

	public Transform[] repRewardAnchors;

	public GameObject jobContent;

	public TierWrapper tierWrapper;

	public JobsPanel jobsPanel;

	private JobWindow[] jobWrappers;

	private RepBarWrapper repBarWrapper;

	public TextMeshProUGUI ItemCrafted;

	public TextMeshProUGUI TimeCaught;

	public TextMeshProUGUI DayPassed;

	public void Initialize()
	{
		databaseScript = DealerDatabase.Instance;
		// Takes a count of the active objects in the Object cluster at this moment; later pooling
		// does not update it.
		localActiveObjectsCount = PoolingManager.Pool.GetActiveObjectCluster(Clusters.Object).Count;
		repBarWrapper = GetComponentInChildren<RepBarWrapper>(true);
		repBarWrapper.GetReferences();
		// There are always three windows; SetJobBubbles passes null to any slot past the end of
		// ActualJobs.
		jobWrappers = new JobWindow[3];
		for (int i = 0; i < jobWrappers.Length; i++)
		{
			jobWrappers[i] = UnityEngine.Object.Instantiate(JobWindow, jobContent.transform).GetComponent<JobWindow>();
		}
		// Stored for EndLevel, where it forms the first half of the achievement key.
		prisonID = UnityEngine.Object.FindObjectOfType<TabReader>().prisonID;
		SetJobBubbles();
		tierWrapper.SetTier((!GameSystemScript.Instance.SandboxMode) ? DealerDatabase.Instance.maxTier : 0);
		tierWrapper.UnlockTier(DealerDatabase.Instance.actualTier);
	}

	public void CompleteJob(int jobID)
	{
		// The tier is read before the database completes the job, so the check further down can
		// see whether this job raised it.
		int actualTier = DealerDatabase.Instance.actualTier;
		tablet.JobDone();
		// Outside sandbox, a job finished at or past the max tier ends the level. The item
		// removal, statistics and refreshes below do not run on this path.
		if (!GameSystemScript.Instance.SandboxMode && actualTier >= DealerDatabase.Instance.maxTier)
		{
			EndLevel(jobID);
			return;
		}
		tablet.tradeScript.dealerNPC.chanim.SetAnimState(Status.surprise, true, 1f, false, Status.idle);
		TakeJobObjectsFromPlayer(jobID);
		GameSystemScript.Statistique.jobDone++;
		GameSystemScript.Analytics("Job", DealerDatabase.Instance.ActualJobs[jobID].Name);
		// GiveReward and the analytics call read ActualJobs[jobID] before the database's
		// CompleteJob is called for that job.
		DealerDatabase.Instance.GiveReward(DealerDatabase.Instance.ActualJobs[jobID]);
		DealerDatabase.Instance.CompleteJob(jobID);
		AkSoundEngine._PostEvent("Play_Jingle", base.gameObject);
		// When the tier rose, the refreshes are not run here; CloseNewTierWindow runs them once
		// the gifts are collected.
		if (actualTier < DealerDatabase.Instance.actualTier)
		{
			GameSystemScript.Analytics("Tier", DealerDatabase.Instance.actualTier.ToString());
			NewTierWindow();
			return;
		}
		SetJobBubbles();
		RefreshObjectives();
		RefreshRepBar();
		RefreshStatText();
		jobsPanel.playerStuff.PullPlayerStuff();
	}

	/// <summary>
	/// Each sub-objective is removed by passing its Number as a negative amount. Its value is
	/// counted as Number times the unit value, so 3 items worth 5 add 15 to ItemsGivenToJobsValue.
	/// </summary>
	private void TakeJobObjectsFromPlayer(int jobID)
	{
		GameSystemScript game = GameSystemScript.Instance;
		foreach (SubJob subJob in DealerDatabase.Instance.ActualJobs[jobID].Objectifs)
		{
			BuyingData data = new BuyingData
			{
				name = subJob.Object
			};
			game.StatistiqueData.nbItemsGivenToJobs += subJob.Number;
			game.StatistiqueData.ItemsGivenToJobsValue += subJob.Number * FindItemValue(subJob.Object);
			tablet.AddPlayerStuff(data, -subJob.Number);
		}
	}

	/// <summary>
	/// Takes the first entry in itemsAchetesAuJoueur with that name. A name that is not there logs
	/// an error and counts as 0, so it adds nothing to the value statistic.
	/// </summary>
	private int FindItemValue(string name)
	{
		BuyingData item = DealerDatabase.Instance.itemsAchetesAuJoueur.FirstOrDefault((BuyingData data) => data.name == name);
		if (item == null)
		{
			UnityEngine.Debug.LogErrorFormat("Could not find the item {0} in the dealer database.", new object[]
			{
				name
			});
			return 0;
		}
		return item.value;
	}

	public void EndLevel(int jobID)
	{
		DealerDatabase.Instance.GiveReward(DealerDatabase.Instance.ActualJobs[jobID]);
		// The key is prison and job ID joined by an underscore: prison 2 with job ID 23 gives
		// "2_23", which triggers PRISON_2_FINISHED_ALT. Any key not listed triggers no
		// achievement.
		string key = prisonID + "_" + DealerDatabase.Instance.ActualJobs[jobID].ID;
		switch (key)
		{
		case "1_22":
			AchievementsManager.Instance.TriggerAchievement("PRISON_1_FINISHED");
			break;
		case "1_23":
			AchievementsManager.Instance.TriggerAchievement("PRISON_1_FINISHED_ALT");
			break;
		case "2_22":
			AchievementsManager.Instance.TriggerAchievement("PRISON_2_FINISHED");
			break;
		case "2_23":
			AchievementsManager.Instance.TriggerAchievement("PRISON_2_FINISHED_ALT");
			break;
		case "3_19":
			AchievementsManager.Instance.TriggerAchievement("PRISON_3_FINISHED");
			break;
		case "3_20":
			AchievementsManager.Instance.TriggerAchievement("PRISON_3_FINISHED_ALT");
			break;
		case "4_24":
			AchievementsManager.Instance.TriggerAchievement("PRISON_4_FINISHED");
			break;
		case "4_25":
			AchievementsManager.Instance.TriggerAchievement("PRISON_4_FINISHED_ALT");
			break;
		}
		StartCoroutine(CrowdManager.Instance.CallManyDudes(10, 2f));
		tablet.EndPrisonDealClosed();
	}

	public void NewTierWindow()
	{
		tablet.Naviguate("NewTier", jobsPanel.menu);
		// The end-of-tiers text is chosen with the same test CompleteJob uses to end the level.
		if (!GameSystemScript.Instance.SandboxMode && DealerDatabase.Instance.actualTier >= DealerDatabase.Instance.maxTier)
		{
			NewTierTxt.text = GameTextManager.Instance.GetTabletMenuEntry(TextMenu.EndTier);
		}
		else
		{
			NewTierTxt.text = GameTextManager.Instance.GetTabletMenuEntry(TextMenu.NewTier);
		}
		SetTierRewards();
		HintManager.One.HideAllHint();
	}

	public void CheckGiftCount()
	{
		// SetTierRewards sets GiftCount to the number of gifts spawned. Each call takes one off,
		// and the window closes once it reaches zero or below.
		GiftCount--;
		if (GiftCount <= 0)
		{
			CloseNewTierWindow();
		}
	}

	/// <summary>
	/// Bonus gifts and unlock gifts share one running anchor index, so repRewardAnchors needs at
	/// least as many entries as bonuses plus unlocks. With 2 bonuses and 1 unlock, anchors 0, 1 and
	/// 2 are used and GiftCount becomes 3.
	/// </summary>
	public void SetTierRewards()
	{
		BuyingData[] tierBonus = DealerDatabase.Instance.GetTierBonus(DealerDatabase.Instance.actualTier, false);
		bool[] newItems;
		string[] tierUnlocks = DealerDatabase.Instance.GetTierUnlocks(DealerDatabase.Instance.actualTier, out newItems);
		int giftsSpawned = 0;
		for (int i = 0; i < tierBonus.Length; i++)
		{
			// In this loop i always equals giftsSpawned, so position and rotation come from the
			// same anchor.
			GameObject gift = PoolingManager.Create(repRewardTemplate, repRewardAnchors[giftsSpawned].position, repRewardAnchors[i].rotation, Clusters.Particle, false);
			HaloScript halo = PoolingManager.Create(Halo, repRewardAnchors[giftsSpawned].position, repRewardAnchors[i].rotation, Clusters.Particle, false).GetComponent<HaloScript>();
			GiftBehavior giftBehavior = gift.GetComponent<GiftBehavior>();
			halo.Init(gift.GetComponent<Rigidbody>());
			string name = tierBonus[i].name;
			giftBehavior.jobScript = this;
			giftBehavior.data = tierBonus[i];
			// The sprite is looked up with the raw item name, before the next line replaces name
			// with its display text.
			giftBehavior.img = ObjectDatabase.Instance.findSprite(name);
			giftBehavior.newItem = false;
			name = GameTextManager.Instance.GetObjectName((int)TabReader.Instance.GetProperty(name, TabReader.Property.textId));
			// A skillpoint gift shows its amount (menu text 23); every other bonus shows the
			// item's display name (menu text 12).
			if (tierBonus[i].name == "Skillpoint")
			{
				giftBehavior.text = GameTextManager.Instance.GetText("Menu", 23, new object[]
				{
					tierBonus[i].amount
				});
			}
			else
			{
				giftBehavior.text = GameTextManager.Instance.GetText("Menu", 12, new object[]
				{
					name
				});
			}
			giftsSpawned++;
		}
		for (int j = 0; j < tierUnlocks.Length; j++)
		{
			GameObject unlockGift = PoolingManager.Create(repRewardTemplate, repRewardAnchors[giftsSpawned].position, repRewardAnchors[giftsSpawned].rotation, Clusters.Particle, false);
			HaloScript unlockHalo = PoolingManager.Create(Halo, repRewardAnchors[giftsSpawned].position, repRewardAnchors[giftsSpawned].rotation, Clusters.Particle, false).GetComponent<HaloScript>();
			GiftBehavior unlockBehavior = unlockGift.GetComponent<GiftBehavior>();
			unlockHalo.Init(unlockGift.GetComponent<Rigidbody>());
			string unlockName = tierUnlocks[j];
			// newItems is filled by GetTierUnlocks in the same order as tierUnlocks, so index j
			// refers to the same unlock in both.
			if (newItems[j])
			{
				unlockBehavior.newItem = true;
			}
			else
			{
				unlockBehavior.newItem = false;
			}
			unlockBehavior.jobScript = this;
			unlockBehavior.unlockName = tierUnlocks[j];
			unlockBehavior.img = ObjectDatabase.Instance.findSprite(unlockName);
			unlockName = GameTextManager.Instance.GetObjectName((int)TabReader.Instance.GetProperty(unlockName, TabReader.Property.textId));
			unlockBehavior.text = GameTextManager.Instance.GetText("Menu", 13, new object[]
			{
				unlockName
			});
			giftsSpawned++;
		}
		GiftCount = giftsSpawned;
		// With no gifts there is nothing to count down, so the window closes by itself after 6
		// seconds.
		if (GiftCount == 0)
		{
			StartCoroutine(WaitNClose());
		}
	}

	private IEnumerator WaitNClose()
	{
		yield return new WaitForSeconds(6f);
		CloseNewTierWindow();
	}

	public void CloseNewTierWindow()
	{
		tablet.Naviguate("Jobs", jobsPanel.menu);
		DealerDatabase.Instance.refreshStockValue();
		tablet.tradeScript.SimpleRefreshUI(true);
		// At the final tier outside sandbox, the last jobs are chosen before SetJobBubbles, so the
		// bubbles show them.
		if (DealerDatabase.Instance.actualTier >= DealerDatabase.Instance.maxTier && !GameSystemScript.Instance.SandboxMode)
		{
			DealerDatabase.Instance.ChooseLastJobs();
		}
		SetJobBubbles();
		RefreshObjectives();
		RefreshRepBar();
		RefreshStatText();
		RefreshTierTrackers();
	}

	public void SetJobBubbles()
	{
		for (int i = 0; i < jobWrappers.Length; i++)
		{
			jobWrappers[i].SetJob((i >= databaseScript.ActualJobs.Count) ? null : databaseScript.ActualJobs[i], i);
		}
	}

	public void RefreshStatText()
	{
		// Thresholds are looked up under "prison" plus the game's prisonID, or "sandbox". Index 0
		// is used for item value, 1 for days and 2 for times caught.
		int[] statThreshold = StatistiqueData.GetStatThreshold((!GameSystemScript.Instance.SandboxMode) ? ("prison" + GameSystemScript.Instance.prisonID) : "sandbox");
		// Each label is optional; a null field is skipped.
		if (ItemCrafted != null)
		{
			// Value given to jobs plus value sold: 120 and 80 show "200", followed by "/" and the
			// threshold outside sandbox.
			string itemsValue = (GameSystemScript.Statistique.ItemsGivenToJobsValue + GameSystemScript.Statistique.ItemsSoldValue).ToString();
			if (!GameSystemScript.Instance.SandboxMode)
			{
				itemsValue = itemsValue + "/" + statThreshold[0];
			}
			ItemCrafted.text = itemsValue;
		}
		if (TimeCaught != null)
		{
			string timesCaught = GameSystemScript.Statistique.nbTimeCaught.ToString();
			if (!GameSystemScript.Instance.SandboxMode)
			{
				timesCaught = timesCaught + "/" + statThreshold[2];
			}
			TimeCaught.text = timesCaught;
		}
		if (DayPassed != null)
		{
			string daysPassed = GameSystemScript.Statistique.nbDayInThisPrison.ToString();
			// In sandbox the day count is shown against dayMax instead of a threshold.
			daysPassed += ((!GameSystemScript.Instance.SandboxMode) ? ("/" + statThreshold[1]) : ("/" + GameSystemScript.Instance.dayMax));
			DayPassed.text = daysPassed;
		}
	}

	public void RefreshRepBar()
	{
		repBarWrapper.Refresh();
	}

	public void RefreshTierTrackers()
	{
		tierWrapper.UnlockTier(DealerDatabase.Instance.actualTier);
	}

	public void RefreshObjectives()
	{
		foreach (JobWindow jobWindow in jobWrappers)
		{
			jobWindow.Refresh();
		}
	}
}
