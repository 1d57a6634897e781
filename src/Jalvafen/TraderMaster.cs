/*
 * Drives the dealer trading tablet. Initialize links the sibling DealerTradeScript and
 * DealerJobScript back to this instance and hides the panel by collapsing its parent. DealOpen
 * shows the panel and enables clicks, and DealClosed or EndPrisonDealClosed tear it down again.
 * The player's goods live in playerStuff as name-keyed entries, and every change goes through
 * AddPlayerStuff, which fires OnPlayerStuffAdded and refreshes the trade UI. Jobs finished while a
 * deal is open are counted and turned into achievement progress when it closes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalvafen
{
    public class TraderMaster : MenusMaster
    {
        /// <summary>
        /// Assigned in Initialize rather than Awake, so it stays null until Initialize has run.
        /// </summary>
        public static TraderMaster Instance;
        /// <summary>
        /// Holds at most one entry per name, because AddPlayerStuff merges amounts into an existing
        /// entry.
        /// </summary>
        internal List<BuyingData> playerStuff = new List<BuyingData>();
        public Action<BuyingData, int> OnPlayerStuffAdded;

        public Image background;
        public Animator boxAnim;
        /// <summary>
        /// Grows on every navigation and is wrapped with modulo when read, so it always picks a
        /// valid colour.
        /// </summary>
        int colorIndex = 0;

        internal DealerTradeScript tradeScript;
        internal DealerJobScript jobScript;
        GraphicRaycaster raycaster;

        /// <summary>
        /// Reset when a deal opens and again after it is converted into achievement stats.
        /// </summary>
        int jobsDoneInOneDay = 0;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Must run before DealOpen, AddPlayerStuff or either close method, since they all use the
        /// components fetched here.
        /// </summary>
        public void Initialize()
        {
            Instance = this;

            raycaster = GetComponent<GraphicRaycaster>();
            tradeScript = GetComponent<DealerTradeScript>();
            tradeScript.tablet = this;
            jobScript = GetComponent<DealerJobScript>();
            jobScript.tablet = this;

            tradeScript.Initialize();
            jobScript.Initialize();

            // Leaves the tablet closed: the end animation plays and the parent sits at zero scale
            // until DealOpen tweens it back to 1.
            boxAnim.SetTrigger("EndAnim");
            transform.parent.localScale = Vector3.zero;
        }

        public void AddPlayerStuff(BuyingData[] datas)
        {
            for (int i = 0; i < datas.Length; i++)
            {
                AddPlayerStuff(datas[i]);
            }
        }
        public void AddPlayerStuff(BuyingData newData)
        {
            AddPlayerStuff(newData, newData.amount);
        }
        /// <summary>
        /// A negative amount withdraws goods. Example: holding 3 and adding -5 leaves -2, so the
        /// entry is removed. An unknown name with an amount of zero or less adds nothing, but the
        /// event and UI refresh still fire.
        /// </summary>
        public virtual void AddPlayerStuff(BuyingData newData, int amount)
        {
            bool found = false;
            foreach (BuyingData data in playerStuff)
            {
                if (data.name == newData.name)
                {
                    data.amount += amount;
                    if (data.amount <= 0)
                    {
                        // Removing during the foreach works only because the loop breaks
                        // immediately afterwards.
                        playerStuff.Remove(data);
                    }
                    found = true;
                    break;
                }
            }
            if (!found && amount > 0)
            {
                BuyingData newStuff = new BuyingData(newData);
                // The stored entry takes the amount argument, not newData.amount.
                newStuff.amount = amount;
                playerStuff.Add(new BuyingData(newStuff));
            }

            if(OnPlayerStuffAdded != null)
            {
                OnPlayerStuffAdded(newData, amount);
            }
            tradeScript.DealerRefreshUI(false);
        }

        public void JobDone()
        {
            jobsDoneInOneDay++;
        }

        protected override void SetButton(Button button, Menu menu)
        {
            base.SetButton(button, menu);
            button.gameObject.AddComponent<ButtonAnimator>();
        }

        public override void Naviguate(string arg, Menu menu)
        {
            base.Naviguate(arg, menu);

            // "NewTier" skips the pop-in scale tween, but the background colour still advances.
            if (arg != "NewTier")
            {
                menu.actualMenu.transform.localScale = Vector3.zero;
                menu.actualMenu.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
            }
            colorIndex++;
            // Example: with 3 UI colours, successive navigations use index 1, 2, 0, 1.
            background.DOColor(GameSystemScript.Instance.UIColor[colorIndex % GameSystemScript.Instance.UIColor.Length], 0.5f);
        }

        public override void Action(string arg, Menu menu)
        {
            switch (arg)
            {
                case "Buy":
                    tradeScript.BalanceTheDeal();
                    break;
                case "Leave":
                    DealClosed();
                    break;
            }
        }

        public void DealOpen()
        {
            tradeScript.isDealing = true;
            raycaster.enabled = true;
            transform.parent.DOScale(1, 0.75f).SetEase(Ease.OutBounce);
            boxAnim.gameObject.SetActive(true);
            boxAnim.SetTrigger("StartAnim");
            tradeScript.dealerNPC.OpeningDeal();
            // Counting starts fresh for each deal.
            jobsDoneInOneDay = 0;
        }

        void AchievementJobsDoneInOneDay()
        {
            AchievementsManager achievements = AchievementsManager.Instance;

            // Each job adds one to all three stats, so 2 jobs add 2 to each.
            for (int i = 0; i < jobsDoneInOneDay; ++i)
            {
                achievements.AddOneToStat("GET_TO_WORK");
                achievements.AddOneToStat("FLOURISHING_BUSINESS");
                achievements.AddOneToStat("BEST_CUSTOMER_SERVICE");
            }
            jobsDoneInOneDay = 0;
        }

        /// <summary>
        /// Same visual teardown as DealClosed, but it sends the dealer to the entrance and skips
        /// settlement, CrowdManager notification and DealEndCalculations.
        /// </summary>
        public void EndPrisonDealClosed()
        {
            boxAnim.SetTrigger("EndAnim");
            raycaster.enabled = false;
            transform.parent.DOScale(0, 1.5f).SetEase(Ease.OutBounce);
            tradeScript.dealerNPC.talking = false;
            tradeScript.isDealing = false;

            tradeScript.dealerNPC.GoToEntrance();
            AchievementJobsDoneInOneDay();
        }

        public void DealClosed()
        {
            boxAnim.SetTrigger("EndAnim");
            raycaster.enabled = false;
            transform.parent.DOScale(0, 1.5f).SetEase(Ease.OutBounce);
            tradeScript.dealerNPC.talking = false;
            CrowdManager.Instance.traderPassed = true;
            CrowdManager.Instance.OnTraderPassed.Invoke();

            // Example: goods offered worth 50 against a basket worth 40 give valuediff 10, and the
            // purchase goes through.
            int valuediff = tradeScript.playerStuff.totalValue - tradeScript.basket.totalValue;
            if (tradeScript.basket.totalValue > 0 && valuediff >= 0)
            {
                tradeScript.BoughtStuff(true, valuediff);
            }
            else if (playerStuff.Count > 0)
            {
                tradeScript.CancelBuy(true);
            }
            else
            {
                SaveManagerCommon.Instance.SaveData();
                GameSystemScript.Instance.TriggerSandboxMaxDay();
            }
            tradeScript.isDealing = false;
            DealerDatabase.Instance.DealEndCalculations();
            AchievementJobsDoneInOneDay();
        }
    }
}
