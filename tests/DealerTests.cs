/*
 * Drives the prison-1 dealer through scripted hand and click commands, then checks the market, the
 * player's side of a trade, buying, leaving, skill-point unlocks, jobs and tiers. Most tests start
 * from Enter, which builds a loaded save with chosen goods and an optional tweak such as Progress,
 * loads prison 1 and waits for the dealer at the bars. Give turns each hand-over into grab, move
 * and drop commands onto SellingBox. Count sums stack capacities, so a 30-coin stack counts as 30.
 * Results are read from the command output, the DealerDatabase and DealerTradeScript objects, and
 * the save0.pbvr the game writes on leaving.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using Jalvafen;
using Xunit;

namespace Tests
{
    // The dealer (issue 8): the deal at the tablet, selling, buying, skill-point unlocks, jobs, reputation and tiers.
    public class DealerTests
    {
        // A game continued in prison 1 (the courier a loaded save sends) with these goods in the cell ("Money 30" is a stack);
        // its first day is over, so the dealer comes and stands at the cell (made here: playing up to such a save takes too long).
        static Play Enter(string[] goods, Action<DataToLoad> save = null)
        {
            // The fixed seed pins the session's random choices, and the 30-second wait lets the
            // session start before the courier is made.
            var play = new Play(seed: 5);
            play.Do("wait 30");
            // The courier is made and filled before ChangeScene, so prison 1 finds this data when
            // it loads; BaseLevel(1) supplies every field not changed here.
            var courier = UnityEngine.Object.Instantiate(Scenes.CourierPrefab()).GetComponent<LoadingDataCourier>();
            var data = courier.data = Scenes.BaseLevel(1);
            data.FirstDay = false;
            // Each good adds one Craft row after the level's own rows. The name before the space
            // fills the first two fields, the i-th good gets 0.1 + 0.04 * i in the third so each
            // row differs, and the part after the space (or 1) fills the tenth. For example,
            // "Money 30" as the third good gives Money,Money,0.18,0.1,0.5,0,0,0,0,30,0.
            // InvariantCulture keeps the decimal point a dot in any locale.
            data.Craft = data.Craft.Concat(goods.Select((g, i) => string.Format(CultureInfo.InvariantCulture, "{0},{0},{1},0.1,0.5,0,0,0,0,{2},0",
                g.Split(' ')[0], 0.1f + 0.04f * i, g.Contains(' ') ? g.Split(' ')[1] : "1"))).ToArray();
            // The tweak runs last, after the goods are added, so it can overwrite any field of the
            // data, such as the game mode or progression, before the scene loads.
            save?.Invoke(data);
            LoadingManager.Instance.ChangeScene("prison1");
            play.Do("wait 12");
            return play;
        }

        // A save at this tier and reputation with these jobs on the tablet (ids in data/tables/Jobs1.txt).
        static Action<DataToLoad> Progress(int tier, int rep, params int[] jobs) => d =>
        {
            // Unlike a fresh level, the data is marked as not a new save, and the tier, reputation
            // and tablet jobs are taken exactly as given.
            d.newSave = false;
            d.actualTier = tier;
            d.repLevel = rep;
            d.actualJobsID = jobs;
            // The job pool is the fixed list minus the tablet's jobs. For example, Progress(0, 0,
            // 1, 2, 3) leaves 4 to 9, 22 and 23, and the later asserts on the next job expect ids
            // from this rest.
            d.jobsID = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 22, 23 }.Except(jobs).ToArray();
        };

        /// <summary>
        /// Each hand-over is the same three commands on a clone found by name. Give("Cigarette", 2)
        /// yields six commands, and n = 0 yields none.
        /// </summary>
        static string[] Give(string item, int n = 1) =>
            Enumerable.Repeat(new[] { "grab " + item + "(Clone)", "move " + item + "(Clone) SellingBox", "drop" }, n).SelectMany(c => c).ToArray();

        /// <summary>
        /// Sums capacity over every Ressource of the type, so stacks count by size. A Money stack
        /// of 30 counts 30, and a type with no objects gives 0.
        /// </summary>
        static int Count(string type) => UnityEngine.Object.FindObjectsOfType<Ressource>().Where(r => r.Type == type).Sum(r => r.capacity);

        static DealerDatabase Db => DealerDatabase.Instance;
        static DealerTradeScript Trade => UnityEngine.Object.FindObjectOfType<DealerTradeScript>();

        /// <summary>
        /// Opens save0.pbvr anew on each call, so it reflects the game's latest write;
        /// File.OpenRead throws if the game has not saved yet.
        /// </summary>
        static SaveDataV2 Saved(Play play)
        {
            using var f = File.OpenRead(play.File("saves/save0.pbvr"));
            return (SaveDataV2)new BinaryFormatter().Deserialize(f);
        }

        /// <summary>
        /// Plays a new game from the menu through its first day instead of loading a save, then
        /// checks that the dealer waits at the bars with no deal open until the right hand touches
        /// DealerHand.
        /// </summary>
        [Fact]
        public void TouchingTheDealersHandOpensTheTabletWithTheMarket()
        {
            using var play = Play.AtMenu();
            play.EnterPrison(1);
            play.Do("wait 10", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer",
                "grab Bobby", "move Bobby BobbySellingBox", "drop", "wait 3", "click startButton", "grab Clock", "wait 6", "drop");
            var day = play.Do("wait 181", "wait 12");                    // the night runs out; on day 2 the dealer comes to the cell
            Assert.True(Trade.dealerNPC.isDealing);
            Assert.False(Trade.isDealing);
            // Reading Ressource/Grid right after the touch captures the market as the tablet first
            // shows it.
            var open = play.Do("move right DealerHand", "wait 1", "look Ressource/Grid");
            Assert.True(Trade.isDealing);
            Assert.Equal(UnityEngine.Vector3.one, TraderMaster.Instance.transform.parent.localScale);
            var tobacco = Db.itemsVendusAuJoueur[0];
            // A market price is the rounded 2 * percentageValue / 100; a percentageValue of 150
            // would give 3.
            Assert.Equal((int)Math.Round(2 * tobacco.percentageValue * 0.01f), tobacco.value);
            Assert.Contains("ObjectSprite <Tobacco>\n    Price\n      Text: \"" + tobacco.value + "\"\n    Quantity\n      Text: \"" + tobacco.amount + "\"",
                open.Replace("\r", ""));
            Assert.Contains("ObjectSprite <Sugar>\n    SoldOut\n    Lock", open.Replace("\r", ""));   // a tier-1 item is locked
            Assert.DoesNotContain("[exception]", day + open);
        }

        [Fact]
        public void GoodsHandedToTheDealerAreCountedToThePlayersSide()
        {
            using var play = Enter(new[] { "Cigarette", "Cigarette", "Cigarette", "Money 30", "Tobacco" });
            // This hand-over comes before any deal is open, which is the refused case checked
            // next.
            var early = play.Do(Give("Cigarette"));
            Assert.Equal(3, Count("Cigarette"));                        // no deal open: pushed back
            play.Do("grab Cigarette(Clone)", "move Cigarette(Clone) 0 1 0", "drop");
            // Grabbing and dropping DealerHand opens the deal here, just as touching it does in
            // the first test.
            play.Do("grab DealerHand", "drop");
            // The half-second wait lets the goods be counted before TradeMenu is read; money
            // counts at face value next to the priced cigarettes.
            var o = play.Do(Give("Cigarette", 3).Concat(Give("Money")).Concat(Give("Tobacco")).Append("wait 0.5").Append("look TradeMenu").ToArray());
            Assert.Equal(0, Count("Cigarette"));
            Assert.Equal(0, Count("Money"));
            Assert.Equal(2, Count("Tobacco"));                          // the dealer does not buy tobacco: it stays
            Assert.Contains("YourStuff\n    Content\n      ObjectTag(Clone)\n        ObjectSprite <Cigarette>\n        Price\n          Text: \"12\"\n        Quantity\n          Text: \"3\"", o.Replace("\r", ""));
            Assert.Contains("BalanceText: \"+66\"", o);                 // 3 x 12 + 30
            Assert.DoesNotContain("[exception]", early + o);
        }

        [Fact]
        public void BuyingDropsTheGoodsAndTheChangeFromTheHatchAndLeavingSaves()
        {
            using var play = Enter(new[] { "Cigarette", "Cigarette", "Money 30" });
            var tobacco = Count("Tobacco");
            var lighter = Count("Lighter");
            // Column 5 of each resource's row is kept before the deal, so the day's price change
            // can be checked after leaving.
            var prices = GameSystemScript.Instance.ressourcesOffreDemande.Select(r => r[5]).ToArray();
            play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Cigarette")).ToArray());
            // Grid item #n is entry n - 1 of itemsVendusAuJoueur, which is why the basket price
            // below reads entries 0 and 3.
            play.Do("click Grid/ObjectTag(Clone)#1", "click Grid/ObjectTag(Clone)#1", "click Grid/ObjectTag(Clone)#4");  // 2 tobacco, a lighter
            int basket = 2 * Db.itemsVendusAuJoueur[0].value + Db.itemsVendusAuJoueur[3].value;
            var refused = play.Do("click act-Buy", "wait 3");            // 12 in goods against a dearer basket
            // The refusal shows only as the error sound event: nothing drops, and the three picked
            // items stay in the basket.
            Assert.Contains("Sfx_Merch_Error", string.Join(" ", AkSoundEngine.Events));
            Assert.Equal(tobacco, Count("Tobacco"));
            Assert.Equal(3, Trade.basket.GetBuyingData().Sum(d => d.amount));
            // Another cigarette and the 30 coins raise the player's side to 12 + 12 + 30 = 54,
            // enough for the basket; that 54 is the base of the change below.
            play.Do(Give("Cigarette").Concat(Give("Money")).ToArray());
            var bought = play.Do("click act-Buy", "wait 3");
            Assert.Equal(tobacco + 2, Count("Tobacco"));
            Assert.Equal(lighter + 1, Count("Lighter"));
            Assert.Equal(54 - basket, Count("Money"));                  // the change, one stack from the hatch
            Assert.Empty(Trade.basket.GetBuyingData());
            play.Do(Give("Money").Append("click Grid/ObjectTag(Clone)#1").ToArray());   // the change for one more tobacco, bought on leaving
            // Leaving first buys what is still in the basket, then saves and ends the deal, so the
            // extra tobacco is both spawned and saved.
            var left = play.Do("click act-Leave", "wait 3");
            Assert.Equal(tobacco + 3, Count("Tobacco"));
            Assert.Equal(54 - basket - Db.itemsVendusAuJoueur[0].value, Count("Money"));
            Assert.Equal(tobacco + 3, Saved(play).ObjectsToSave.Count(x => x.spawnableID == "Tobacco"));   // saved after the spawn
            Assert.True(CrowdManager.Instance.traderPassed);
            Assert.False(Trade.isDealing);
            Assert.NotEqual(prices, GameSystemScript.Instance.ressourcesOffreDemande.Select(r => r[5]).ToArray());  // the day's price changes
            // The saved price column equals the live one, so the changed prices go into
            // progressionData.
            Assert.Equal(GameSystemScript.Instance.ressourcesOffreDemande.Select(r => r[5]), Saved(play).progressionData.ressourcesOffreDemande.Select(r => r[5]));
            Assert.DoesNotContain("[exception]", refused + bought + left);
        }

        [Fact]
        public void TheMarketSellsACrateThatTakesOneKindIn()
        {
            using var play = Enter(new[] { "Money 30" });
            // Thirty coins pay for grid item #6, the crate, in one chain of commands.
            play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Money")).Concat(new[] { "click Grid/ObjectTag(Clone)#6", "click act-Buy", "wait 3" }).ToArray());
            var crate = UnityEngine.Object.FindObjectOfType<BoxScript>();       // Resources1.txt's Container row, dropped from the hatch
            var top = crate.transform.Find("Trigger").position;
            // Carrying a single tobacco into the crate's trigger is enough to set the crate's
            // stock type and a count of one.
            var o = play.Do("grab Tobacco(Clone)", FormattableString.Invariant($"move Tobacco(Clone) {top.x} {top.y} {top.z}"));
            Assert.Equal(("Tobacco", 1), (crate.TypeToStock, crate.capacity));
            Assert.DoesNotContain("[exception]", o);
        }

        [Fact]
        public void LeavingWithoutBuyingHandsTheGoodsBack()
        {
            using var play = Enter(new[] { "Cigarette", "Cigarette", "Money 30" });
            // The coins are handed over after switching to the Jobs tab, to show they still land
            // in the Trade tab's list.
            var o = play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Cigarette", 2)).Append("click nav-Jobs").Concat(Give("Money")).ToArray());
            Assert.Equal(0, Count("Cigarette"));
            Assert.Contains(Trade.playerStuff.GetBuyingData(), d => d.name == "Money");   // given on the Jobs tab, into the hidden Trade tab's list
            // Leaving without buying returns both cigarettes to the cell and empties the player's
            // side.
            o += play.Do("click act-Leave", "wait 3");
            Assert.Equal(2, Count("Cigarette"));
            Assert.Empty(Trade.playerStuff.GetBuyingData());
            Assert.DoesNotContain("[exception]", o);
        }

        [Fact]
        public void SkillPointsUnlockAMarketItemInSandboxAndTheSaveKeepsIt()
        {
            // The static is set before Enter, so the value is already in place when prison 1 loads
            // in sandbox mode.
            MenuManager.PrisonUnlock = 3;
            // The stack of two goes first and the single point later, so the unlock is tried at 2
            // points and then at 3.
            using var play = Enter(new[] { "Skillpoint 2", "Skillpoint 1", "Money 30" }, d => d.GameMode = "Sandbox,1,SkipTutorial,0");
            var plant = Db.itemsVendusAuJoueur.First(d => d.name == "Plant");
            play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Skillpoint")).ToArray());
            var locked = play.Do("click Furniture/Grid/ObjectTag(Clone)");   // 2 points, the plant costs 3
            Assert.Contains("not clickable", locked);
            Assert.False(plant.isSold);
            var o = play.Do(Give("Skillpoint").Concat(Give("Money")).Concat(new[] { "click Furniture/Grid/ObjectTag(Clone)", "wait 1" }).ToArray());
            Assert.True(plant.isSold);
            // The plant's 3 points use up all three given, leaving none on the player's side.
            Assert.Equal(0, Trade.playerStuff.Skillpoint);
            Assert.Contains("BRAND_NEW_PRODUCT", o);
            var box = play.Do("click Furniture/Grid/ObjectTag(Clone)", "click act-Buy", "wait 3");   // the plant comes in its box
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Meuble>().Count(m => m.type == "Plant"));   // the new game's one and this one
            play.Do("click act-Leave", "wait 2");
            // Each saved jobsID entry is cast back to a byte. The bytes form a BinaryFormatter
            // stream of an int mask, and the plant's bit, 1 << plant.id, must be set (an id of 3
            // would need bit value 8).
            using var blob = new MemoryStream(Saved(play).progressionData.jobsID.Select(i => (byte)i).ToArray());
            Assert.NotEqual(0, (int)new BinaryFormatter().Deserialize(blob) & (1 << plant.id));
            Assert.DoesNotContain("[exception]", o + box);
        }

        [Fact]
        public void ASandboxTiersSkillPointComesFromTheHatch()
        {
            MenuManager.PrisonUnlock = 3;
            using var play = Enter(new[] { "Cigarette", "Cigarette", "Cigarette" }, d => d.GameMode = "Sandbox,1,SkipTutorial,0");
            // Three cigarettes cover the three one-cigarette jobs, and JobContent is read on the
            // Jobs tab for the sandbox names.
            var jobs = play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Cigarette", 3)).Append("click nav-Jobs").Append("look JobContent").ToArray());
            foreach (var name in new[] { "Small order", "Night shift", "Side hustle" })   // sandbox job names, read under the chosen prison
                Assert.Contains("Text: \"" + name + "\"", jobs);
            var tier = play.Do("click Complete#1", "wait 1", "click Complete#1", "wait 1", "click Complete#1", "wait 1");   // three one-cigarette jobs
            // Three completed jobs take the sandbox from tier 0 to tier 1, and that tier's gift
            // holds the skill point counted below.
            Assert.Equal(1, Db.actualTier);
            var o = play.Do("move right Gift(Clone)#1", "wait 4");
            Assert.Contains("[gift] opened Skillpoint", o);
            Assert.Equal(1, Count("Skillpoint"));
            Assert.DoesNotContain("[exception]", tier + o);

            // A new sandbox game with the Erotic Letter pack: only paper is unlocked, so nothing the dealer buys can be made yet;
            // its jobs ask for nothing, and their hints show.
            using var letter = Enter(new string[0], d => (d.GameMode, d.StarterPack) = ("Sandbox,1,SkipTutorial,0", new StarterPack { Name = "Erotic Letter" }));
            var none = letter.Do("grab DealerHand", "drop", "click nav-Jobs", "point Needs#1", "look RightHint/Parent/TextSolo");
            // The tablet holds three jobs, each with no objectives, so the hint shows an empty
            // wanted value.
            Assert.Equal(3, Db.ActualJobs.Count);
            Assert.All(Db.ActualJobs, j => Assert.Empty(j.Objectifs));
            Assert.Contains("wants: \"", none);
            Assert.DoesNotContain("[exception]", none);
        }

        [Fact]
        public void CompletingAJobTakesTheGoodsGivesTheRewardAndTheNextJob()
        {
            // Tier 0, reputation 0, with jobs 1, 2 and 3 on the tablet; the two cigarettes suit
            // only the first job.
            using var play = Enter(new[] { "Cigarette", "Cigarette" }, Progress(0, 0, 1, 2, 3));
            var tobacco = Count("Tobacco");
            Assert.Contains("cannot be pointed", play.Do("point Halo"));        // the cold oven's halo is hidden
            play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Cigarette", 2)).Append("click nav-Jobs").ToArray());
            // Pointing at the second job's needs shows its wanted good in the right hint.
            var hint = play.Do("point Needs#2", "look RightHint/Parent/TextSolo");
            Assert.Contains("wants: Cigarette", hint);
            Assert.Contains("not clickable", play.Do("click Complete#2"));     // Paper chase needs 3
            var o = play.Do("click Complete#1", "wait 3", "look JobsMenu");     // Smoke break: 2 cigarettes for 3 tobacco
            // Completing the job uses up the handed cigarettes, leaving the job panel's list
            // empty.
            Assert.Empty(UnityEngine.Object.FindObjectOfType<DealerJobScript>().jobsPanel.playerStuff.GetBuyingData());
            Assert.Equal(tobacco + 3, Count("Tobacco"));
            // One job raises reputation from 0 to 1 of the 3 that tier 0 shows.
            Assert.Equal(1, Db.RepLvl);
            Assert.Contains("RepText: \"1/3\"", o);
            Assert.Contains(Db.ActualJobs[0].ID, new[] { 4, 9 });              // the next tier-0 job
            // Job names are looked up at 100 plus the job id, under prison 1.
            Assert.Contains(GameTextManager.Instance.GetJobName(1, 100 + Db.ActualJobs[0].ID), o);
            Assert.Contains("Reward2\n        ObjectSprite <XP>", o.Replace("\r", ""));   // its two rewards, then its XP
            Assert.Equal(1, GameSystemScript.Statistique.jobDone);
            play.Do("click act-Leave", "wait 1");
            // The new job appears in the saved tablet exactly once.
            Assert.Equal(1, Saved(play).progressionData.actualJobsID.Count(id => id == Db.ActualJobs[0].ID));
            Assert.DoesNotContain("[exception]", o);
        }

        [Fact]
        public void ReachingATierShowsItsGiftsAndUnlocksItsItems()
        {
            // With reputation already at 2, the single job completed below fills tier 0's 3 and
            // reaches tier 1.
            using var play = Enter(new[] { "Cigarette", "Cigarette" }, Progress(0, 2, 1, 2, 3));
            play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Cigarette", 2)).Append("click nav-Jobs").ToArray());
            var tier = play.Do("click Complete#1", "wait 1", "look NewTierMenu");
            Assert.Contains("New tier reached!", tier);
            Assert.Equal(1, Db.actualTier);
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<GiftBehavior>().Length);   // Sugar's bonus; Sugar, Spoon, Moonshine
            var opened = play.Do("move right Gift(Clone)#1", "move right Gift(Clone)#2", "move right Gift(Clone)#3", "move right Gift(Clone)#4", "wait 1", "look JobsMenu");
            Assert.Contains("[gift] opened Moonshine", opened);
            var lesson = UnityEngine.Object.FindObjectOfType<TutorialLoader>();   // the new craft's gift box, its lesson inside
            Assert.Equal("Moonshine", lesson.tutorialToLoad);
            Assert.Contains(lesson, PoolingManager.Pool.GetActiveObjectCluster(Clusters.Object));   // a cell item, saved as the others
            // Reputation starts over at 0 of 4 at tier 1.
            Assert.Contains("RepText: \"0/4\"", opened);
            Assert.Contains("Tier1\n      Filled", opened.Replace("\r", ""));
            var sugar = Db.itemsVendusAuJoueur.First(d => d.name == "Sugar");
            Assert.True(sugar.isSold);
            // Reaching the tier puts Sugar on sale with a bonus amount of 2.
            Assert.Equal(2, sugar.amountBonus);
            Assert.DoesNotContain("[exception]", tier + opened);
        }

        [Fact]
        public void TheGoldenBobbyJobAndTheLastTierBringTheLastJobs()
        {
            // Tier 1 at reputation 3 of 4 with jobs 5, 6 and 7; the third job takes the three
            // moonshines and reaches the final tier.
            using var play = Enter(new[] { "Moonshine", "Moonshine", "Moonshine" }, Progress(1, 3, 5, 6, 7));
            play.Do(new[] { "grab DealerHand", "drop" }.Concat(Give("Moonshine", 3)).Append("click nav-Jobs").ToArray());
            var tier = play.Do("click Complete#3", "wait 3", "look NewTierMenu");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Ressource>(), r => r.Type == "Golden Bobby");   // Ziegmarr's secret
            Assert.Contains("Final tier! Time to escape.", tier);
            var last = play.Do("move right Gift(Clone)#1", "move right Gift(Clone)#2", "wait 1", "look JobsMenu");
            // Jobs 22 and 23 stay in the pool of every Progress save, and the final tier puts just
            // those two on the tablet.
            Assert.Equal(new[] { 22, 23 }, Db.ActualJobs.Select(j => j.ID));
            Assert.Contains("The great escape", last);
            Assert.Contains("Bribe the warden", last);
            // The plant is on sale once the final tier is reached.
            Assert.True(Db.itemsVendusAuJoueur.First(d => d.name == "Plant").isSold);
            Assert.DoesNotContain("[exception]", tier + last);
        }
    }
}
