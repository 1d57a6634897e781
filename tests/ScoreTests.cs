using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Ending a prison (issue 9): the big hammer, PrisonScore and its medals, the credits, the sandbox's day limit.
    public class ScoreTests
    {
        static Play Start()
        {
            typeof(GlobalScoreData).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Play.AtMenu(4);
        }

        // A new campaign game in prison id from the menu's pad; the run's record as selling, the days and the searches left it.
        static void Enter(Play play, int id, int value, int days, int caught)
        {
            play.EnterPrison(id);
            play.Do("wait 10");
            GameSystemScript.Statistique.ItemsSoldValue = value;
            GameSystemScript.Statistique.daysFirst = GameSystemScript.Instance.daysPassed - days;
            GameSystemScript.Statistique.nbTimeCaught = caught;
        }

        // The last job done at the last tier (DealerJobScript.EndLevel, or only its reward in a later prison of the session,
        // where the pooled dealer is not the new tablet's): the big hammer drops from the hatch and is taken.
        static string Escape(Play play, bool endLevel = false)
        {
            var db = DealerDatabase.Instance;
            var escape = db.Jobs.First(j => j.SpecialRewards.Any(r => r.Object == "Escape"));
            db.ActualJobs[0] = escape;
            int from = play.Output.GetStringBuilder().Length;
            if (endLevel) Object.FindObjectOfType<DealerJobScript>().EndLevel(0);
            else db.GiveReward(escape);
            return play.Output.ToString().Substring(from) + play.Do("wait 2", "grab BigHammer(Clone)", "move BigHammer(Clone) 1.5 1 -1.5");
        }

        // Swings at the door's edge: each swing into it is a hit.
        static string Smash(Play play) => play.Do("shake BigHammer(Clone) 3", "wait 3");

        static GlobalScoreData Score(Play play)
        {
            using var f = File.OpenRead(play.File("config/score.pbvr"));
            return (GlobalScoreData)new BinaryFormatter().Deserialize(f);
        }

        [Fact]
        public void TheHammerBreaksTheDoorAndLoadsTheScoreWithTheRunsStats()
        {
            using var play = Start();
            Enter(play, 1, 120, 3, 1);
            Assert.Contains("PRISON_1_FINISHED", Escape(play, true));
            var o = Smash(play);
            Assert.Contains("[scene] PrisonScore", o);
            Assert.DoesNotContain("[exception]", o);
            Assert.Equal("Cigarette,Moonshine,Erotic Letter,Rope", GuidanceManager.Instance.TutorialsDone);
            var data = Object.FindObjectOfType<LoadingDataCourier>().data;
            Assert.Equal("0", data.saveID);
            Assert.Equal(new[] { 120, 3, 1 }, data.DataForEndPrison.values);
            Assert.Equal(new[] { 200, 15, 3 }, data.DataForEndPrison.treshold);
            Assert.Equal(2, data.DataForEndPrison.nextPrisonID);
        }

        [Fact]
        public void ASwingSlowerThanTheMinimumDoesNotCount()
        {
            using var play = Start();
            Enter(play, 1, 0, 0, 0);
            Escape(play);
            for (int i = 0; i < 12; i++) play.Do("move BigHammer(Clone) 1.44 1 -1.5", "move BigHammer(Clone) 1.5 1 -1.5");   // 1.8 m/s
            Assert.DoesNotContain("[scene] PrisonScore", play.Do("wait 3"));
            for (int i = 0; i < 11; i++) play.Do("move BigHammer(Clone) 1.2 1 -1.5", "move BigHammer(Clone) 1.5 1 -1.5");    // 9 m/s
            Assert.Contains("[scene] PrisonScore", play.Do("wait 3"));
        }

        [Fact]
        public void PrisonScoreGivesMedalsKeepsTheBestAndContinues()
        {
            using var play = Start();
            Enter(play, 1, 250, 4, 0);
            Escape(play);
            var good = Smash(play) + play.Do("wait 12", "look Tablet");
            Assert.Contains("Medal <gold medal>", good);
            Assert.Contains("stat-value: \"250 / 200\"", good);
            Assert.Contains("Achievement: CLEAN_JOB", good);
            Assert.Contains("MASTERMIND - 1000", good);
            Assert.Equal(new[] { 250, 4, 0 }, Score(play).BestPlayerGoal["prison1"]);
            Assert.Contains("Text: \"Next prison\"", good);
            var next = Object.FindObjectOfType<LoadingDataCourier>().data;
            Assert.Equal("New,2,skipTutorial,0 0", next.GameMode + " " + next.saveID);
            Assert.Contains("[scene] prison2", play.Do("click Continue", "wait 13"));
            Assert.Equal(2, TabReader.Instance.prisonID);

            play.Do("grab Bobby", "press secondary", "wait 5", "release secondary", "wait 3");   // back to the menu
            Enter(play, 1, 50, 20, 4);                      // a worse run of prison 1: no medal, the best stays
            Escape(play);
            var bad = Smash(play) + play.Do("wait 14", "look Tablet");
            Assert.Contains("stat-value: \"20 / 15\"", bad);
            Assert.DoesNotContain("medal>", bad);
            Assert.DoesNotContain("check", bad);
            Assert.Equal(new[] { 250, 4, 0 }, Score(play).BestPlayerGoal["prison1"]);
            Assert.Contains("[scene] _MainMenu", play.Do("click Menu", "wait 5"));
            Assert.Contains("Medal at", play.Do("wait 1", "look Prison1/Medal"));
            Assert.Equal("Gold", play.Session.Find("Prison1/Medal/Model").GetComponent<Renderer>().sharedMaterial.name);
            Assert.False(play.Session.Find("Prison2/Medal").activeSelf);
        }

        [Fact]
        public void AfterPrisonFourTheCreditsRollThenTheMenu()
        {
            using var play = Start();
            Enter(play, 4, 600, 5, 0);
            Assert.Contains("PRISON_4_FINISHED", Escape(play, true));
            Smash(play);
            Assert.Contains("Text: \"The end\"", play.Do("wait 2", "look Continue"));
            var o = play.Do("click Continue", "wait 3", "look Slide", "wait 4", "look Slide", "wait 8", "look Slide");
            Assert.Contains("[scene] _EndGame", o);
            Assert.Contains("\"Thanks for playing!\"", o);
            Assert.Contains("\"Design / The team\"", o);
            Assert.Contains("\"Music / The team\"", o);
            Assert.DoesNotContain("_MainMenu", o);
            Assert.Contains("[scene] _MainMenu", play.Do("wait 8"));
        }

        [Fact]
        public void TheSandboxDayLimitShowsTheFinalScoreKeepsTheHighScoreAndReopensTheSave()
        {
            using var play = Start();
            var courier = Object.Instantiate(Scenes.CourierPrefab()).GetComponent<LoadingDataCourier>();
            courier.data = Scenes.BaseLevel(1);                                // a sandbox game on the last of its 5 days (five days' play takes too long)
            courier.data.GameMode = "Sandbox,1,SkipTutorial,0";
            courier.data.saveID = "3";
            courier.data.FirstDay = false;
            courier.data.daysPassed = courier.data.dayMax = 5;
            LoadingManager.Instance.ChangeScene("prison1");
            play.Do("wait 13");
            GameSystemScript.Statistique.ItemsSoldValue = 900;                 // the run's record as selling and the searches left it
            GameSystemScript.Statistique.nbTimeCaught = 2;
            var o = play.Do("grab DealerHand", "drop", "click act-Leave", "wait 3", "wait 15", "look Tablet");   // the day's deal closed: the last day ends
            Assert.Contains("[scene] SandboxScore", o);
            Assert.Contains("stat-value: \"900 / 1000\"", o);
            int final = 14800;                                                  // ((900 sold + tier 0 × 100) / (5 days + 1) − 2 caught) × 100
            Assert.Contains("FinalScore\n    stat-value: \"" + final + "\"", o);   // the count ends on 900, not on a step under it
            Assert.DoesNotContain("[exception]", o);
            Assert.Equal(final, Score(play).sandboxHighscore);                  // the final score, not a higher one shown while counting
            var back = play.Do("click Continue", "wait 8");
            Assert.Contains("Trying to load save 3", back);
            Assert.Contains("[scene] _MainMenu", back);
            Assert.Contains("Loading the file 3", back);                     // the menu's PreloadingManager takes the save on (J09)
            back += play.Do("wait 5");
            Assert.Contains("[scene] prison1", back);                           // the same game again, its day limit kept
            Assert.DoesNotContain("[exception]", back);
            Assert.Equal(3, SaveManagerCommon.Instance.saveIDToSave);
            Assert.Equal(5, GameSystemScript.Instance.dayMax);
        }
    }
}
