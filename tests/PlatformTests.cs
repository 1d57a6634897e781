/*
 * Checks boot behaviour that depends on what sits in the game folder: the platform line in
 * Game/platformInfo.truc, and files left in an old/ layout. Each test builds a throwaway root
 * through a prepare callback that runs before the Session starts. It then drives the game with
 * typed actions through Play.Do and checks the printed text, singletons such as
 * AchievementsManager.Instance and PauseManager.Instance, and files under the root.
 * FirstDayAndNight replays one scripted first day and night, so the none and oculus platforms are
 * compared on the same actions.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Platforms chosen at boot (platformInfo.truc), their achievements, the Oculus pause, old files moved.
    public class PlatformTests
    {
        /// <summary>
        /// Returns a callback instead of writing at once, because Play creates the root and must
        /// run this before Session.Start reads the platform. The whole line, including the fields
        /// after the platform name, becomes the file's only content.
        /// </summary>
        static System.Action<string> Platform(string line) => root =>
        {
            // A fresh root has no Game subfolder, and WriteAllText would throw
            // DirectoryNotFoundException without it.
            Directory.CreateDirectory(Path.Combine(root, "Game"));
            File.WriteAllText(Path.Combine(root, "Game", "platformInfo.truc"), line);
        };

        // A new game in prison 1 on the given platform: the first day ended with Bobby, a night skipped with the clock.
        static string FirstDayAndNight(string platform)
        {
            // AtMenu runs this prepare after it writes settings and global.pbvr, so the platform
            // file is in place before the session starts. The using deletes the folder once the
            // returned text is built.
            using var play = Play.AtMenu(prepare: Platform(platform + ",auto,1,1"));
            // The text from entering prison 1 is joined with the scripted day: five announcer
            // tips, Bobby into the box, the start button, then the clock grabbed twice, first into
            // night and then back to day.
            return play.EnterPrison(1) + play.Do("wait 10", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer",
                "grab Bobby", "move Bobby BobbySellingBox", "drop", "wait 3", "click startButton", "grab Clock", "wait 6", "grab Clock", "wait 6");
        }

        [Fact]
        public void PlayLogsAchievementsAndStatsOnTheNonePlatform()
        {
            // On the none platform, achievements and stats go only to the log, so both lines
            // appear in the captured text.
            string shown = FirstDayAndNight("none");
            Assert.Contains("Achievement: FIRST_DAY_IN_JAIL", shown);
            Assert.Contains("Added one to: DAYS_PASSED", shown);
        }

        [Fact]
        public void OculusAchievementsGoToItsPlatformWhichNeverAnswers()
        {
            string shown = FirstDayAndNight("oculus");
            // The platform line alone decides which manager subclass is created.
            Assert.IsType<OculusAchievementsManager>(AchievementsManager.Instance);
            Assert.Contains("Unlocking FIRST_DAY_IN_JAIL", shown);
            Assert.Contains("AddCount to DAYS_PASSED", shown);
            // The none platform's log line is absent, so the calls went only to the Oculus
            // manager, and no exception is printed while they wait.
            Assert.DoesNotContain("Achievement:", shown);
            Assert.DoesNotContain("[exception]", shown);
        }

        [Fact]
        public void OculusHeadsetOffPausesAndOnResumes()
        {
            // Uses new Play instead of AtMenu, so only the platform file is prepared: no settings
            // or progression files.
            using var play = new Play(Platform("oculus,auto,1,1"));
            play.Do("wait 1");
            // Taking the headset off is expected to set time scale 0 and mark the pause manager
            // paused; putting it on restores scale 1.
            Assert.Contains("time scale 0", play.Do("headset off"));
            Assert.True(PauseManager.Instance.isPaused);
            Assert.Contains("time scale 1", play.Do("headset on"));
            Assert.False(PauseManager.Instance.isPaused);
        }

        [Fact]
        public void TheHeadsetInUseShowsItsOwnControllers()
        {
            // XRDevice.model is static and outlives the test, so it is set before the Play starts
            // and cleared in finally. Play's assembly attribute turns off parallel tests, so no
            // other test reads it meanwhile.
            UnityEngine.XR.XRDevice.model = "Oculus Rift S";
            try
            {
                using var play = new Play();
                string hand = play.Do("wait 1", "look RightHand");
                Assert.Contains("Oculus Touch", hand);
                Assert.DoesNotContain("Vive", hand);
            }
            finally { UnityEngine.XR.XRDevice.model = ""; }
        }

        [Fact]
        public void OldSaveAndSettingsFilesMoveOnce()
        {
            // Only the old layout is written: a save, a settings file and a serialized
            // GlobalProgressionDataV2. The move therefore happens during Session.Start.
            using var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "old", "Saves"));
                Directory.CreateDirectory(Path.Combine(root, "old", "Config"));
                File.WriteAllText(Path.Combine(root, "old", "Saves", "save2.tamere"), "two");
                File.WriteAllText(Path.Combine(root, "old", "Config", "settings.truc"), "auto,1,1,True,False,0,0,0,0,0,0,1,auto");
                // The using closes the stream when the lambda ends, so the serialized file is
                // complete before the session reads it.
                using var f = File.Create(Path.Combine(root, "old", "Config", "global.tamere"));
                new BinaryFormatter().Serialize(f, new GlobalProgressionDataV2 { version = "1.5.11.0", lastPrisonUnlockedID = 2, tutorialsDone = "Cigarette" });
            });
            // save2.tamere is expected as saves/save2.pbvr with unchanged content, global.tamere
            // as config/global.pbvr, and the old Saves folder removed.
            Assert.Equal("two", File.ReadAllText(play.File("saves/save2.pbvr")));
            Assert.True(File.Exists(play.File("config/global.pbvr")));
            Assert.False(Directory.Exists(play.File("old/Saves")));
            Assert.Contains("[scene] _MainMenu", play.Do("wait 12"));   // the moved progress is read: a returning player
        }

        [Fact]
        public void OldFilesStayWhenTheNewSettingsExist()
        {
            // config/global.pbvr already exists here, which is expected to stop the move. The old
            // save is only renamed in place to .pbvr, and the new file keeps its content.
            using var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "old", "Saves"));
                Directory.CreateDirectory(Path.Combine(root, "config"));
                File.WriteAllText(Path.Combine(root, "config", "global.pbvr"), "new");
                File.WriteAllText(Path.Combine(root, "old", "Saves", "save1.tamere"), "old");
            });
            Assert.True(File.Exists(play.File("old/Saves/save1.pbvr")));
            Assert.False(File.Exists(play.File("saves/save1.pbvr")));
            Assert.Equal("new", File.ReadAllText(play.File("config/global.pbvr")));
        }

        [Fact]
        public void SteamWithoutItsDateFileWarnsAndQuits()
        {
            // No date file is prepared, and none must be written by the end.
            using var play = new Play(Platform("steam,auto,1,1"));
            Assert.IsType<SteamAchievementsManager>(AchievementsManager.Instance);
            AchievementsManager.Instance.TriggerAchievement("FIRST_DAY_IN_JAIL");   // no valid Steam client: nothing goes out
            Assert.DoesNotContain("FIRST_DAY_IN_JAIL", play.Output.ToString());
            // During the 11 seconds after look, the entitlement warning shows and the session
            // quits, which sets Session.Ended.
            string shown = play.Do("look", "wait 11");
            Assert.Contains("EntitlementWarning", shown);
            Assert.Contains("[quit]", shown);
            Assert.True(play.Session.Ended);
            Assert.False(File.Exists(play.File("config/date.pbvr")));
        }
    }
}
