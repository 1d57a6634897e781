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
		localActiveObjectsCount = PoolingManager.Pool.GetActiveObjectCluster(Clusters.Object).Count;
		repBarWrapper = GetComponentInChildren<RepBarWrapper>(true);
		repBarWrapper.GetReferences();
		jobWrappers = new JobWindow[3];
		for (int i = 0; i < jobWrappers.Length; i++)
		{
			jobWrappers[i] = UnityEngine.Object.Instantiate(JobWindow, jobContent.transform).GetComponent<JobWindow>();
		}
		prisonID = UnityEngine.Object.FindObjectOfType<TabReader>().prisonID;
		SetJobBubbles();
		tierWrapper.SetTier((!GameSystemScript.Instance.SandboxMode) ? DealerDatabase.Instance.maxTier : 0);
		tierWrapper.UnlockTier(DealerDatabase.Instance.actualTier);
	}

	public void CompleteJob(int jobID)
	{
		int actualTier = DealerDatabase.Instance.actualTier;
		tablet.JobDone();
		if (!GameSystemScript.Instance.SandboxMode && actualTier >= DealerDatabase.Instance.maxTier)
		{
			EndLevel(jobID);
			return;
		}
		tablet.tradeScript.dealerNPC.chanim.SetAnimState(Status.surprise, true, 1f, false, Status.idle);
		TakeJobObjectsFromPlayer(jobID);
		GameSystemScript.Statistique.jobDone++;
		GameSystemScript.Analytics("Job", DealerDatabase.Instance.ActualJobs[jobID].Name);
		DealerDatabase.Instance.GiveReward(DealerDatabase.Instance.ActualJobs[jobID]);
		DealerDatabase.Instance.CompleteJob(jobID);
		AkSoundEngine._PostEvent("Play_Jingle", base.gameObject);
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

	private void TakeJobObjectsFromPlayer(int jobID)
	{
		GameSystemScript instance = GameSystemScript.Instance;
		foreach (SubJob subJob in DealerDatabase.Instance.ActualJobs[jobID].Objectifs)
		{
			BuyingData data = new BuyingData
			{
				name = subJob.Object
			};
			instance.StatistiqueData.nbItemsGivenToJobs += subJob.Number;
			instance.StatistiqueData.ItemsGivenToJobsValue += subJob.Number * FindItemValue(subJob.Object);
			tablet.AddPlayerStuff(data, -subJob.Number);
		}
	}

	private int FindItemValue(string name)
	{
		BuyingData buyingData = DealerDatabase.Instance.itemsAchetesAuJoueur.FirstOrDefault((BuyingData item) => item.name == name);
		if (buyingData == null)
		{
			UnityEngine.Debug.LogErrorFormat("Could not find the item {0} in the dealer database.", new object[]
			{
				name
			});
			return 0;
		}
		return buyingData.value;
	}

	public void EndLevel(int jobID)
	{
		DealerDatabase.Instance.GiveReward(DealerDatabase.Instance.ActualJobs[jobID]);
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
		GiftCount--;
		if (GiftCount <= 0)
		{
			CloseNewTierWindow();
		}
	}

	public void SetTierRewards()
	{
		BuyingData[] tierBonus = DealerDatabase.Instance.GetTierBonus(DealerDatabase.Instance.actualTier, false);
		bool[] newItems;
		string[] tierUnlocks = DealerDatabase.Instance.GetTierUnlocks(DealerDatabase.Instance.actualTier, out newItems);
		int num = 0;
		for (int i = 0; i < tierBonus.Length; i++)
		{
			GameObject gameObject = PoolingManager.Create(repRewardTemplate, repRewardAnchors[num].position, repRewardAnchors[i].rotation, Clusters.Particle, false);
			HaloScript component = PoolingManager.Create(Halo, repRewardAnchors[num].position, repRewardAnchors[i].rotation, Clusters.Particle, false).GetComponent<HaloScript>();
			GiftBehavior component2 = gameObject.GetComponent<GiftBehavior>();
			component.Init(gameObject.GetComponent<Rigidbody>());
			string name = tierBonus[i].name;
			component2.jobScript = this;
			component2.data = tierBonus[i];
			component2.img = ObjectDatabase.Instance.findSprite(name);
			component2.newItem = false;
			name = GameTextManager.Instance.GetObjectName((int)TabReader.Instance.GetProperty(name, TabReader.Property.textId));
			if (tierBonus[i].name == "Skillpoint")
			{
				component2.text = GameTextManager.Instance.GetText("Menu", 23, new object[]
				{
					tierBonus[i].amount
				});
			}
			else
			{
				component2.text = GameTextManager.Instance.GetText("Menu", 12, new object[]
				{
					name
				});
			}
			num++;
		}
		for (int j = 0; j < tierUnlocks.Length; j++)
		{
			GameObject gameObject2 = PoolingManager.Create(repRewardTemplate, repRewardAnchors[num].position, repRewardAnchors[num].rotation, Clusters.Particle, false);
			HaloScript component3 = PoolingManager.Create(Halo, repRewardAnchors[num].position, repRewardAnchors[num].rotation, Clusters.Particle, false).GetComponent<HaloScript>();
			GiftBehavior component4 = gameObject2.GetComponent<GiftBehavior>();
			component3.Init(gameObject2.GetComponent<Rigidbody>());
			string text = tierUnlocks[j];
			if (newItems[j])
			{
				component4.newItem = true;
			}
			else
			{
				component4.newItem = false;
			}
			component4.jobScript = this;
			component4.unlockName = tierUnlocks[j];
			component4.img = ObjectDatabase.Instance.findSprite(text);
			text = GameTextManager.Instance.GetObjectName((int)TabReader.Instance.GetProperty(text, TabReader.Property.textId));
			component4.text = GameTextManager.Instance.GetText("Menu", 13, new object[]
			{
				text
			});
			num++;
		}
		GiftCount = num;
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
		int[] statThreshold = StatistiqueData.GetStatThreshold((!GameSystemScript.Instance.SandboxMode) ? ("prison" + GameSystemScript.Instance.prisonID) : "sandbox");
		if (ItemCrafted != null)
		{
			string text = (GameSystemScript.Statistique.ItemsGivenToJobsValue + GameSystemScript.Statistique.ItemsSoldValue).ToString();
			if (!GameSystemScript.Instance.SandboxMode)
			{
				text = text + "/" + statThreshold[0];
			}
			ItemCrafted.text = text;
		}
		if (TimeCaught != null)
		{
			string text2 = GameSystemScript.Statistique.nbTimeCaught.ToString();
			if (!GameSystemScript.Instance.SandboxMode)
			{
				text2 = text2 + "/" + statThreshold[2];
			}
			TimeCaught.text = text2;
		}
		if (DayPassed != null)
		{
			string text3 = GameSystemScript.Statistique.nbDayInThisPrison.ToString();
			text3 += ((!GameSystemScript.Instance.SandboxMode) ? ("/" + statThreshold[1]) : ("/" + GameSystemScript.Instance.dayMax));
			DayPassed.text = text3;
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
