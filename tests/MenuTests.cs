/*
 * Starts sessions at the main menu, first menu, options and calibration with files written
 * beforehand, then checks what the pads, Bobby and the options do. Menu writes settings.truc,
 * global.pbvr, an optional score.pbvr and empty save files into the session root before the game
 * starts, then waits for the main menu scene. Tests move Bobby onto pads and read the courier,
 * scene log lines, objects found by path, and the files the game writes back.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using NewtonVR;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The menus (issue 3): main menu pads and progression, first menu, options, calibration.
    public class MenuTests
    {
        // A returning player: settings, global.pbvr (and score.pbvr) written with the game's own classes, some saves.
        static Play Menu(int unlock, string tutorials, int saves = 0, int arcade = 0, GlobalScoreData score = null)
        {
            // A new start is a new process: the score data the game keeps for the session starts empty.
            typeof(GlobalScoreData).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The setup callback fills the root before the game reads any of these files.
            var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                Directory.CreateDirectory(Path.Combine(root, "saves"));
                // This settings line is what calibration and options rewrite, and the later tests
                // compare it field by field.
                File.WriteAllText(Path.Combine(root, "config/settings.truc"), "auto,1,1,True,False,0,0,0,0,0,0,1,auto");
                var bf = new BinaryFormatter();
                using (var f = File.Create(Path.Combine(root, "config/global.pbvr")))
                    bf.Serialize(f, new GlobalProgressionDataV2 { version = "1.5.11.0", lastPrisonUnlockedID = unlock, tutorialsDone = tutorials, arcadeHighScore = arcade });
                if (score != null)
                    using (var f = File.Create(Path.Combine(root, "config/score.pbvr"))) bf.Serialize(f, score);
                // Each save is an empty file: enough for the menu to count it, but holding no
                // save.
                for (int i = 0; i < saves; i++) File.WriteAllBytes(Path.Combine(root, "saves/save" + i + ".pbvr"), new byte[0]);
            });
            // The assert stops a test at once if the main menu has not loaded after twelve
            // seconds.
            Assert.Contains("[scene] _MainMenu", play.Do("wait 12"));
            return play;
        }

        static GameObject Find(Play play, string name) => play.Session.Find(name);

        [Fact]
        public void APawnOnAPrisonPadMakesItsCourierAndLoadsThePrison()
        {
            using var play = Menu(2, "Cigarette", 1);                         // an empty save0.pbvr holds no save: its id is free
            // Setting Bobby on Prison2 makes a courier with prison 2's base data and save id 0
            // before the scene loads.
            play.Do("grab Bobby", "move Bobby Prison2", "wait 1.5");
            var courier = Object.FindObjectOfType<LoadingDataCourier>();
            Assert.Equal(Scenes.BaseLevel(2).GameMode, courier.data.GameMode);
            Assert.Equal("0", courier.data.saveID);
            Assert.Contains("[scene] prison2", play.Do("wait 3"));
        }

        /// <summary>
        /// Each refused pad leaves no scene change, no courier and no loading after 4.5 seconds.
        /// </summary>
        [Theory]
        [InlineData(1, "Cigarette", 0, "Prison2")]   // prison above PrisonUnlock
        [InlineData(4, "Cigarette", 5, "Prison1")]   // five saves
        [InlineData(4, "Cigarette", 5, "Sandbox")]
        [InlineData(2, "Cigarette", 0, "Sandbox")]   // PrisonUnlock under 3
        [InlineData(4, "", 0, "Tutorials")]          // no tutorial done (the arcade pad's refusal: ArcadeTests)
        public void RefusedPadsLoadNothingAndRetry(int unlock, string tutorials, int saves, string pad)
        {
            using var play = Menu(unlock, tutorials, saves);
            string shown = play.Do("grab Bobby", "move Bobby " + pad, "wait 4.5");
            Assert.DoesNotContain("[scene]", shown);
            Assert.DoesNotContain("[exception]", shown);
            Assert.Null(Object.FindObjectOfType<LoadingDataCourier>());
            // With loading false again, another pad can be tried.
            Assert.False(MenuManager.Instance.loading);
        }

        [Fact]
        public void TheMenuShowsProgressionMedalsScoresAndBobbyTalksWithFiveSaves()
        {
            // The score goals come from the data table. With best goals of 250, 10 and 1, prison 1
            // shows a gold medal, and prison 2, with none, shows no medal.
            var goals = new TextAsset(File.ReadAllText(Path.Combine(Scenes.DataFolder, "tables/GlobalScoreGoal.txt")));
            var score = new GlobalScoreData(goals) { sandboxHighscore = 700 };
            score.BestPlayerGoal["prison1"] = new[] { 250, 10, 1 };
            using var play = Menu(2, "Cigarette", 5, 1234, score);
            string table = play.Do("look Table");
            Assert.DoesNotContain("[exception]", table);
            Assert.True(Find(play, "Prison2/Unlocked").activeInHierarchy);
            Assert.True(Find(play, "Prison3/Locked").activeInHierarchy);
            Assert.False(Find(play, "Prison3/Unlocked").activeInHierarchy);
            Assert.Equal("Gold", Find(play, "Prison1/Medal/Model").GetComponent<Renderer>().sharedMaterial.name);
            Assert.False(Find(play, "Prison2/Medal").activeInHierarchy);
            Assert.EndsWith("1234", Find(play, "Cabinet/Score").GetComponent<TMPro.TMP_Text>().text);
            Assert.False(Find(play, "ArcadeLock").activeInHierarchy);
            Assert.Equal("700", Find(play, "SandboxHighScore/Score").GetComponent<TMPro.TMP_Text>().text);
            // With five saves, Bobby's animator last received Talk.
            Assert.Equal("Talk", Find(play, "Bobby/Model").GetComponent<Animator>().LastTrigger);
            // Moved away, Bobby returns to its local origin within 2.5 seconds.
            play.Do("move Bobby 0.5 1.5 1", "wait 2.5");
            Assert.Equal(Vector3.zero, Find(play, "Bobby").transform.localPosition);
        }

        [Fact]
        public void FirstMenuBobbyHeldWithTheThumbButtonLoadsPrisonOneWithSaveZero()
        {
            // A root with no files written starts the game at the first menu, which Apply leaves.
            using var play = new Play();
            Assert.Contains("[scene] _FirstMenu", play.Do("wait 12", "click Apply", "wait 5"));
            // Holding the thumb button for one second and releasing it is too short to load
            // anything.
            string early = play.Do("grab Bobby", "press secondary", "wait 1", "release secondary", "wait 1.5");
            Assert.Null(Object.FindObjectOfType<LoadingDataCourier>());
            // Holding the button while shaking Bobby for 2.2 seconds loads prison 1 as a new
            // tutorial game in save 0.
            play.Do("press secondary", "shake Bobby 2.2");
            var courier = Object.FindObjectOfType<LoadingDataCourier>();
            Assert.Equal("0", courier.data.saveID);
            Assert.Equal("New,1,Tutorial,1", courier.data.GameMode);
            Assert.Contains("[scene] prison1", play.Do("wait 3"));
            Assert.DoesNotContain("[scene]", early);
        }

        [Fact]
        public void OptionsChangeVolumesLanguageComfortAndLivThenApplySavesAndANewStartUsesThem()
        {
            using var play = Menu(2, "Cigarette");
            Assert.Contains("[scene] _Option", play.Do("grab Bobby", "move Bobby Options", "wait 4", "drop"));
            // The music handle is dragged up and the sfx handle down; the language steps Next
            // twice and Previous once, landing on French.
            string shown = play.Do("move right MusicVolume/Handle", "press grip", "move right 0.08 1.3 0.5", "release grip",
                "move right SFXVolume/Handle", "press grip", "move right -0.12 1.1 0.5", "release grip",
                "click LanguageNext", "click LanguageNext", "click LanguagePrevious", "click ComfortNext", "click LIVShowHands", "click Privacy");
            // Privacy opens a web page.
            Assert.Contains("[OpenURL] https://", shown);
            Assert.Equal(0.7f, AkSoundEngine.Rtpc["music_volume"], 3);
            Assert.Equal(0.2f, AkSoundEngine.Rtpc["sfx_volume"], 3);
            Assert.Equal(Languages.French, GameTextManager.Instance.currentLanguage);
            Assert.Equal(GameTextManager.Instance.GetText("Menu", 2), Find(play, "Title/Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal(GameTextManager.Instance.GetText("Menu", 28), Find(play, "Comfort").GetComponent<TMPro.TMP_Text>().text);
            Assert.Contains("[scene] _MainMenu", play.Do("click Apply", "wait 4"));
            // Fields 0, 4 and 12 hold the language, the LIV hands flag and the comfort mode, and
            // fields 1 and 2 hold the two volumes.
            var saved = File.ReadAllText(play.File("config/settings.truc")).Split(',');
            Assert.Equal(new[] { "French", "True", "Standing" }, new[] { saved[0], saved[4], saved[12] });
            Assert.Equal(0.7f, float.Parse(saved[1], System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal(0.2f, float.Parse(saved[2], System.Globalization.CultureInfo.InvariantCulture), 3);

            // A new Session on the same root reads the saved settings when it starts.
            new Session(play.Root, new StringWriter()).Start();
            Assert.Equal(0.7f, AkSoundEngine.Rtpc["music_volume"], 3);
            Assert.Equal(Languages.French, GameTextManager.Instance.currentLanguage);
        }

        [Fact]
        public void CalibrationFillsWithBothGripsSavesAndGoesBackButLettingGoEarlySavesNothing()
        {
            using var play = Menu(2, "Cigarette");
            Assert.Contains("Head at (0 1.7 0)", play.Do("look Head"));             // a zero offset leaves the head where the device put it
            play.Do("grab Bobby", "move Bobby Options", "wait 4", "drop");
            Assert.Contains("[scene] CalibrationMenu", play.Do("click ComfortNext", "click Calibrate", "wait 4"));
            string before = File.ReadAllText(play.File("config/settings.truc"));
            // Letting go of the left grip before the timer fills resets it and saves nothing.
            play.Do("move Head 0 1.2 0", "press grip left", "press grip right", "wait 0.5", "release grip left");   // seated
            Assert.Equal(0f, Find(play, "TimerUI").GetComponent<UnityEngine.UI.Image>().fillAmount);
            Assert.Equal(before, File.ReadAllText(play.File("config/settings.truc")));
            // Both grips held for 1.2 seconds fill the timer, and the head seated at 1.2 is put
            // back at 1.7.
            string done = play.Do("press grip left", "wait 1.2", "look Head", "wait 4");
            Assert.Contains("Head at (0 1.7 0)", done);
            Assert.Contains("[scene] _Option", done);
            // Only two fields differ from what Menu wrote: the seventh, now 0.5 (1.7 - 1.2), and
            // the comfort field, now Standing.
            Assert.Equal("auto,1,1,True,False,0,0.5,0,0,0,0,1,Standing", File.ReadAllText(play.File("config/settings.truc")));
        }
    }
}
