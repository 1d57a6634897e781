/*
 * Loads a day-3 campaign or sandbox cell with goods placed in and out of hiding, then plays the
 * clock through night patrols, the morning search and its report, and daytime visits. Load writes
 * global.pbvr before the session starts; its hadFirstSearch flag decides whether confiscated goods
 * are only hidden or the report runs and they are destroyed. A first clock grab with six seconds
 * brings the night, and a second grab brings the morning search. Results come from the
 * GameSystemScript and CrowdManager objects, the Active piece counts and the files written.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Guards and searches (issue 7): night patrols, the morning search, the confiscation report, daytime visitors.
    public class GuardTests
    {
        static GameSystemScript Game => GameSystemScript.Instance;
        static CrowdManager Crowd => CrowdManager.Instance;

        // A saved campaign game on day 3 loaded as the menu's courier brings it: two Tobacco wholly in the plant's pot,
        // Sugar half out of it, Paper and Money on the floor in sight of the bars (made here: playing up to day 3 takes too long).
        static Play Load(bool traderPassed = true, bool hadSearch = false, bool sandbox = false)
        {
            // The setup runs before the game starts, so the global progression file is in place
            // when the game first reads it.
            var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                using (var f = File.Create(Path.Combine(root, "config/global.pbvr")))
                    new BinaryFormatter().Serialize(f, new GlobalProgressionDataV2 { version = "1.5.11.0", lastPrisonUnlockedID = 1, tutorialsDone = "", hadFirstSearch = hadSearch });
            });
            play.Do("wait 30");
            var data = Scenes.BaseLevel(1);
            // daysPassed 2 with FirstDay false gives a third day, and traderPassed true marks the
            // dealer as already come.
            data.newSave = false; data.FirstDay = false; data.daysPassed = 2; data.laDate = 5; data.jour = lesJours.Monday; data.mois = lesMois.Spring; data.traderPassed = traderPassed;
            if (sandbox)                                                        // a sandbox cell: its shelf drawer instead of the plant
                (data.GameMode, data.newSave, data.Meubles) = ("Sandbox,1,SkipTutorial,0", true, new[] { "Shelf Drawer,Meuble,0.15,0,0.9,0,180,0,1" });
            // Two Tobacco rows, a Sugar row, then Paper, Money and Lighter rows; the night test
            // expects the last four lost and both Tobacco kept.
            data.Craft = new[] { "Tobacco,Tobacco,0,0.2,0,0,0,0,1,1,0", "Tobacco,Tobacco,0.05,0.2,0.05,0,0,0,1,1,0", "Sugar,Sugar,0.2,0.2,0,0,0,0,1,1,0",
                "Paper,Paper,0.6,0.1,0.3,0,0,0,0", "Money,Money,0.4,0.1,0.3,0,0,0,0", "Lighter,Lighter,0.9,0.1,0.9,0,0,0,0" };
            Object.Instantiate(Scenes.CourierPrefab()).GetComponent<LoadingDataCourier>().data = data;
            LoadingManager.Instance.ChangeScene("prison1");
            play.Do("wait 5");
            return play;
        }

        /// <summary>
        /// Returns one entry per Ressource of the type, so Length counts pieces, not stack sizes.
        /// </summary>
        static string[] Active(string type) => Object.FindObjectsOfType<Ressource>().Where(r => r.Type == type).Select(r => r.Type).ToArray();

        /// <summary>
        /// Runs once for the campaign plant and once for the sandbox shelf drawer; both cells must
        /// keep the Tobacco and lose the rest.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ANightGuardTakesWhatIsInSightAndLeavesWhatIsHidden(bool sandbox)
        {
            using var play = Load(sandbox: sandbox);
            play.Do("grab Clock", "wait 6");
            Assert.True(Game.nightTime);
            // The save's write time before the night lets the last assert prove that being caught
            // wrote a new save.
            var saved = File.GetLastWriteTimeUtc(play.File("saves/save0.pbvr"));
            var o = play.Do("wait 45");
            Assert.Contains("[analytics] Caught", o);
            Assert.Contains("[fade] DetectionFade -> 0", o);
            Assert.DoesNotContain("[exception]", o);
            Assert.False(Game.nightTime);                                   // the night ended at once
            Assert.Equal(3, Game.daysPassed);
            Assert.Equal(1, GameSystemScript.Statistique.nbTimeCaught);
            // The lost items are listed in this order.
            Assert.Equal(new[] { "Sugar", "Paper", "Money", "Lighter" }, Game.objectsLost);
            Assert.Equal(2, Active("Tobacco").Length);                      // wholly inside the pot: kept
            Assert.Empty(Active("Paper"));                                  // first catch: only hidden away
            Assert.True(File.GetLastWriteTimeUtc(play.File("saves/save0.pbvr")) > saved);
        }

        [Fact]
        public void TheMorningSearchRemovesWhatIsInSightAndSavesThatTheFirstSearchWasSeen()
        {
            using var play = Load();
            play.Do("grab Clock", "wait 6");
            // The second clock grab ends the night and starts the morning search.
            var o = play.Do("grab Clock", "wait 5");
            Assert.True(Game.fouilleIsActive);
            Assert.Contains("Text: \"" + GameTextManager.Instance.GetText("HeadDisplay", 4) + "\"", play.Do("look MorningSearch(Clone)"));
            Assert.Contains(Crowd.activeGardes, g => g.gameObject.activeSelf);   // the guard walks through
            // Eight seconds let the guard pass and take the goods in sight, while the pot keeps
            // the two Tobacco.
            play.Do("wait 8");
            Assert.Empty(Active("Paper"));
            Assert.Empty(Active("Money"));
            Assert.Equal(2, Active("Tobacco").Length);
            o += play.Do("wait 5");
            // Once the search is over, global.pbvr records that the first search was seen.
            using (var f = File.OpenRead(play.File("config/global.pbvr")))
                Assert.True(((GlobalProgressionDataV2)new BinaryFormatter().Deserialize(f)).hadFirstSearch);
            Assert.DoesNotContain("[exception]", o);
        }

        [Fact]
        public void TheReportListsTheLostItemsScrollsAndItsButtonLetsTheDayGoOn()
        {
            using var play = Load(hadSearch: true);
            // With the first search already seen, a report follows the search instead of the goods
            // only being hidden.
            play.Do("grab Clock", "wait 6", "grab Clock", "wait 25");
            var report = play.Do("look Announcer(Clone)/Canvas/Scroll/Panel");
            // The panel has one row per lost item.
            Assert.Equal(4, play.Session.Find("Panel").transform.childCount);   // Sugar, Paper, Money, Lighter
            Assert.Contains("Quantity: \"1\"", report);
            Assert.Empty(Active("Paper"));                                        // destroyed this time
            var rows = play.Session.Find("Panel").transform.localPosition;
            play.Do("click subact_ScrollDown", "wait 1");
            Assert.True(play.Session.Find("Panel").transform.localPosition.y > rows.y);   // the rows go up the view
            play.Do("click subact_ScrollUp", "wait 1");
            // Scrolling back up returns the panel exactly to its first position.
            Assert.Equal(rows, play.Session.Find("Panel").transform.localPosition);
            Assert.True(Game.fouilleIsActive);
            // okAnnouncer ends the search and hides the report, and the next morning's date then
            // reads Day 4.
            var done = play.Do("click okAnnouncer", "wait 1");
            Assert.False(Game.fouilleIsActive);
            Assert.False(play.Session.Find("Announcer(Clone)/Canvas").activeSelf);
            Assert.Contains("Count: \"Day 4\"", play.Do("wait 4", "look MorningDate(Clone)"));
            Assert.DoesNotContain("[exception]", done);
        }

        // StopIsolement: a hand in it with the trigger pressed ends the search; the report's announcer stays until the curfew.
        [Fact]
        public void StopIsolementEndsTheSearchOnlyWithTheTriggerAndTheCurfewTakesTheAnnouncer()
        {
            using var play = Load(hadSearch: true);
            play.Do("grab Clock", "wait 6", "grab Clock", "wait 20");
            // Single fails unless exactly one announcer is active when the report is up.
            var announcer = Crowd.activeAnnouncers.Single();
            play.Do("move right StopIsolement", "wait 1");
            Assert.True(Game.fouilleIsActive);                                   // a hand alone does nothing
            var o = play.Do("press trigger", "release trigger");
            Assert.False(Game.fouilleIsActive);
            var days = Game.daysPassed;
            // A second press after the search has ended leaves the day count unchanged.
            play.Do("press trigger", "release trigger", "wait 15");
            Assert.Equal(days, Game.daysPassed);                                  // nothing more to end
            Assert.NotNull(Crowd.activeDealer);                                   // the day went on
            Assert.True(announcer.gameObject.activeSelf);
            // Leaving the dealer and starting the night with the clock takes the announcer away.
            o += play.Do("grab DealerHand", "drop", "click act-Leave", "wait 3", "grab Clock", "wait 6");
            Assert.False(announcer.gameObject.activeSelf);
            Assert.Empty(Crowd.activeAnnouncers);
            Assert.DoesNotContain("[exception]", o);
        }

        [Fact]
        public void DaytimeVisitorsComeToTheCellAndTheCurfewSendsThemAway()
        {
            // With traderPassed false, the dealer comes during the day.
            using var play = Load(traderPassed: false);
            play.Do("wait 25");
            var dealer = Crowd.activeDealer;
            Assert.NotNull(dealer);
            Assert.True(dealer.isDealing);                                        // at the bars, ready to trade
            Assert.Contains(Crowd.activeDudes, d => !d.inCell);                   // an inmate wanders
            // Two inmates are in the cell while a third wanders outside.
            Assert.Equal(2, Crowd.activeDudes.Count(d => d.inCell));
            var night = play.Do("grab DealerHand", "drop", "click act-Leave", "wait 3", "grab Clock", "wait 6");
            Assert.True(Game.nightTime);
            Assert.Null(Crowd.activeDealer);
            Assert.False(dealer.gameObject.activeSelf);
            Assert.All(Crowd.activeDudes, d => Assert.True(d.inCell));
            Assert.DoesNotContain("[exception]", night);
        }

        [Fact]
        public void NoDealerComesOnceHeHasPassedOrWhileASearchRuns()
        {
            // The default save says the dealer already passed, so none comes by day, and none
            // comes while a search runs either.
            using var play = Load();
            play.Do("wait 20");
            Assert.Null(Crowd.activeDealer);
            play.Do("grab Clock", "wait 6", "grab Clock", "wait 20");
            Assert.True(Game.fouilleIsActive);
            Assert.Null(Crowd.activeDealer);
        }
    }
}
