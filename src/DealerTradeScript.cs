/*
 * Runs the trade screen. Each frame it compares the value the player offers (playerStuff) with the
 * value of the basket, and shows the difference with a short scale pulse. BalanceTheDeal accepts
 * the trade when the offer covers the basket. BoughtStuff then clears both containers and hands
 * the bought items, the leftover balance and the skillpoints to MainSpawnerManager. In sandbox,
 * items can also be unlocked with skillpoints through TryUnlock. Start subscribes SavePostDeal to
 * the spawner's end of mass spawning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using Jalvafen;
using UnityEngine;
using UnityEngine.UI;

public class DealerTradeScript : MonoBehaviour
{
	public MarcketContainer marcket;

	public PlayerStuffContainer playerStuff;

	public ObjectTagContainer basket;

	public TextMeshProUGUI skillBalanceText;

	public TextMeshProUGUI balanceText;

	public TextMeshProUGUI equalText;

	private Image balanceBg;

	/// <summary>
	/// Last shown values; Update only touches the labels when the current value differs from these.
	/// </summary>
	private int lastSkillBalance;

	private int lastBalance;

	/// <summary>
	/// One shared sequence; it is killed before each new pulse, so pulses do not stack.
	/// </summary>
	private Sequence tween;

	public int MoneyStack;

	public float delaiBuySpawner;

	public float forceMultiplierBuySpawner;

	/// <summary>
	/// A single trade whose value times amount reaches this number plays the surprise reaction
	/// instead of the happy one.
	/// </summary>
	public int thresholdSurpriseAnim = 10;

	[HideInInspector]
	public TraderMaster tablet;

	public Dealer dealerNPC;

	[HideInInspector]
	public bool isDealing;

	public void Initialize()
	{
		marcket.tradeScript = this;
		balanceBg = balanceText.transform.parent.GetComponentInChildren<Image>(true);
	}

	private void Start()
	{
		MainSpawnerManager.Instance.OnFinishedMassSpawning += SavePostDeal;
		if (!GameSystemScript.Instance.SandboxMode)
		{
			skillBalanceText.transform.parent.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Offer minus basket: 50 against 35 shows "+15" on green, 30 against 35 shows "-5" on red,
		// and 0 shows the equal text on grey.
		int balance = playerStuff.totalValue - basket.totalValue;
		int skillpoint = playerStuff.Skillpoint;
		if (skillpoint != lastSkillBalance)
		{
			TweenExtensions.Kill(tween, false);
			skillBalanceText.transform.localScale = Vector3.one;
			tween.Append(skillBalanceText.transform.DOScale(1.3f, 0.1f).SetEase(Ease.Flash, 2f, 0f));
			skillBalanceText.text = skillpoint.ToString();
			lastSkillBalance = skillpoint;
		}
		if (lastBalance != balance)
		{
			TweenExtensions.Kill(tween, false);
			balanceText.transform.localScale = Vector3.one;
			tween.Append(balanceText.transform.DOScale(1.3f, 0.1f).SetEase(Ease.Flash, 2f, 0f));
			tween.Join(equalText.transform.DOScale(1.3f, 0.1f).SetEase(Ease.Flash, 2f, 0f));
			if (balance == 0)
			{
				equalText.enabled = true;
				balanceText.enabled = false;
				balanceBg.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			}
			else
			{
				equalText.enabled = false;
				balanceText.enabled = true;
				// Only positive values need a "+"; negative numbers already carry their minus
				// sign.
				balanceText.text = ((balance <= 0) ? (string.Empty + balance) : ("+" + balance));
				balanceBg.color = ((balance <= 0) ? new Color(0.7f, 0f, 0f, 1f) : new Color(0f, 0.7f, 0f, 1f));
			}
			lastBalance = balance;
		}
	}

	public void SimpleRefreshUI(bool refreshStock = true)
	{
		marcket.Refesh(refreshStock);
	}

	public void DealerRefreshUI(bool refreshStock = true)
	{
		// In sandbox, the skill-sold flags are recomputed before the market is drawn.
		if (GameSystemScript.Instance.SandboxMode)
		{
			UpdateSkillSoldState(DealerDatabase.Instance.itemsVendusAuJoueur);
		}
		// The market is only filled while it has no tags, so repeated calls do not add the items
		// twice.
		if (marcket.tags.Count <= 0)
		{
			marcket.AddData(DealerDatabase.Instance.itemsVendusAuJoueur);
		}
		SimpleRefreshUI(refreshStock);
	}

	private void UpdateSkillSoldState(BuyingData[] itemsVendusAuJoueur)
	{
		int skillpoint = playerStuff.Skillpoint;
		foreach (BuyingData buyingData in itemsVendusAuJoueur)
		{
			// An item counts as skill-sold when the player has enough points: 4 points against a
			// skillValue of 3 gives true.
			buyingData.isSkillSold = (skillpoint >= buyingData.skillValue);
		}
	}

	public void TryUnlock(ObjectTag tag)
	{
		int skillpoint = playerStuff.Skillpoint;
		// With too few skillpoints nothing happens. Otherwise the points are spent, the item is
		// unlocked and the market is redrawn. The spin and shrink tweens reset rotation and scale
		// when they finish.
		if (skillpoint >= tag.data.skillValue)
		{
			playerStuff.Skillpoint -= tag.data.skillValue;
			DealerDatabase.Instance.UnlockItem(tag.data);
			DealerRefreshUI(true);
			tag.transform.DOLocalRotate(Vector3.forward * 720f, 0.5f, RotateMode.FastBeyond360).OnComplete(delegate()
			{
				tag.transform.localRotation = Quaternion.identity;
			});
			tag.transform.DOScale(0.5f, 0.5f).SetEase(Ease.Flash, 2f, 0f).OnComplete(delegate()
			{
				tag.transform.localScale = Vector3.one;
			});
			AkSoundEngine._PostEvent("Play_Sfx_Merch_Buy", base.gameObject);
		}
	}

	public void BalanceTheDeal()
	{
		int balance = playerStuff.totalValue - basket.totalValue;
		if (balance >= 0)
		{
			AkSoundEngine._PostEvent("Play_Sfx_Merch_Buy", base.gameObject);
			// valueTraded is set before BalanceAchievements, which reads it.
			DealerDatabase.Instance.valueTraded = playerStuff.totalValue;
			BalanceAchievements();
			dealerNPC.PonctualAction(TalkStatus.Buying, 5f);
			// The non-negative balance is passed on to the spawner with the bought items.
			BoughtStuff(false, balance);
		}
		else
		{
			AkSoundEngine._PostEvent("Sfx_Merch_Error", base.gameObject);
			TweenExtensions.Kill(tween, false);
			balanceText.transform.localScale = Vector3.one;
			tween.Append(balanceText.transform.DOScale(1.3f, 0.2f).SetEase(Ease.Flash, 2f, 0f));
			dealerNPC.chanim.SetAnimState(Status.angry, true, 2f, false, Status.idle);
		}
		SimpleRefreshUI(false);
	}

	private void BalanceAchievements()
	{
		// Ranks are cumulative: 750 triggers MAKE_IT_RAIN_RANK2 and MAKE_IT_RAIN, while 1200
		// triggers all three.
		if (DealerDatabase.Instance.valueTraded > 1000)
		{
			AchievementsManager.Instance.TriggerAchievement("MAKE_IT_RAIN_RANK3");
			AchievementsManager.Instance.TriggerAchievement("MAKE_IT_RAIN_RANK2");
			AchievementsManager.Instance.TriggerAchievement("MAKE_IT_RAIN");
		}
		else if (DealerDatabase.Instance.valueTraded > 500)
		{
			AchievementsManager.Instance.TriggerAchievement("MAKE_IT_RAIN_RANK2");
			AchievementsManager.Instance.TriggerAchievement("MAKE_IT_RAIN");
		}
		else if (DealerDatabase.Instance.valueTraded > 200)
		{
			AchievementsManager.Instance.TriggerAchievement("MAKE_IT_RAIN");
		}
	}

	public void JustTraded(BuyingData value, int amount = 1)
	{
		// Builds a new BuyingData from value with the given amount. With value 4 and amount 3 the
		// trade is worth 12, which meets the default threshold of 10 and plays the surprise
		// reaction.
		BuyingData buyingData = new BuyingData(value);
		buyingData.amount = amount;
		if (buyingData.value * buyingData.amount >= thresholdSurpriseAnim)
		{
			dealerNPC.chanim.SetAnimState(Status.surprise, true, 1f, false, Status.idle);
			dealerNPC.PonctualAction(TalkStatus.Surprise, 5f);
		}
		else
		{
			dealerNPC.chanim.SetAnimState(Status.happy, true, 1f, false, Status.idle);
			dealerNPC.PonctualAction(TalkStatus.Buying, 5f);
		}
		tablet.AddPlayerStuff(buyingData);
	}

	public void CancelBuy(bool dealclosed = false)
	{
		// Everything in the player's stuff is spawned back, split by type into furniture and other
		// objects, with a balance of 0. Both containers are then emptied.
		BuyingData[] stuff = tablet.playerStuff.ToArray();
		BuyingData[] furniture = (from d in stuff
		where d.type == MarcketType.Furniture
		select d).ToArray<BuyingData>();
		BuyingData[] objects = (from d in stuff
		where d.type != MarcketType.Furniture
		select d).ToArray<BuyingData>();
		MainSpawnerManager.Instance.Spawn(furniture, objects, 0);
		basket.Clear();
		playerStuff.ClearPlayerStuff();
	}

	public void BoughtStuff(bool dealclosed = false, int balance = 0)
	{
		List<BuyingData> giveToPlayerList = new List<BuyingData>();
		List<BuyingData> furnitureList = new List<BuyingData>();
		dealerNPC.chanim.SetAnimState(Status.happy, true, 3f, false, Status.idle);
		// Each basket tag is expanded into one entry per unit of its amount. An entry counts as
		// furniture when its dealObject has a Meuble component.
		foreach (ObjectTag objectTag in basket.tags)
		{
			for (int i = 0; i < objectTag.data.amount; i++)
			{
				if (objectTag.data.dealObject.GetComponent<Meuble>() != null)
				{
					furnitureList.Add(objectTag.data);
				}
				else
				{
					giveToPlayerList.Add(objectTag.data);
				}
			}
		}
		// The skillpoints and sold-item statistics are read before the containers are cleared
		// below.
		int skillpoint = playerStuff.Skillpoint;
		GameSystemScript game = GameSystemScript.Instance;
		foreach (ObjectTag stuffTag in playerStuff.tags)
		{
			// Only items of type None count as sold; Money and Skillpoint entries are left out.
			if (stuffTag.data.type == MarcketType.None && stuffTag.data.name != "Money" && stuffTag.data.name != "Skillpoint")
			{
				game.StatistiqueData.nbItemsSold += stuffTag.data.amount;
				game.StatistiqueData.ItemsSoldValue += stuffTag.data.amount * stuffTag.data.value;
			}
		}
		basket.Clear();
		playerStuff.ClearPlayerStuff();
		MainSpawnerManager.Instance.Spawn(furnitureList.ToArray(), giveToPlayerList.ToArray(), balance);
		MainSpawnerManager.Instance.SpawnSkillpoint(skillpoint);
	}

	public void SavePostDeal()
	{
		// The save and the sandbox max-day check run only when the crowd manager's traderPassed is
		// set.
		if (CrowdManager.Instance.traderPassed)
		{
			SaveManagerCommon.Instance.SaveData();
			GameSystemScript.Instance.TriggerSandboxMaxDay();
		}
	}
}
