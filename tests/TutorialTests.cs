/*
 * Runs the game's tutorial flow through scripted input and checks the outcome. Each test builds a
 * Play in one of two ways: from the menu through Lessons, or straight into prison1 through Enter,
 * whose courier carries extra craft entries. It then feeds the Play command strings and asserts on
 * the player's height, the tutorial screen's first step text, scene objects and the global config
 * file. The asserts treat height 40 as the lesson area and 0 as the cell. Timing rests entirely on
 * the wait commands, so shortening them can make steps unfinished when asserted.
 */
using System.IO;
using System.Linq;
using System.Text;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Tutorials (issue 11): the first prison's lessons, a gift box in the cell, the replayed tutorials; Reset, Skip, Next.
    public class TutorialTests
    {
        // A new campaign game of prison 1 from the menu's pad: it opens on its lessons.
        static Play Lessons(string done = "")
        {
            // done is the comma list of tutorials already finished, so passing
            // "Cigarette,Moonshine" is what makes ButtonSkip visible in the Skip test.
            var play = Play.AtMenu(1, done);
            play.Do("grab Bobby", "move Bobby Prison1", "wait 2", "drop");
            return play;
        }

        // A game of prison 1 whose cell holds a gift box (a job's reward: play would take too long), sent by its courier.
        static Play Enter(string mode, params string[] craft)
        {
            var play = new Play();
            play.Do("wait 30");
            // The chained assignment leaves data holding the value just given to the courier, and
            // it is edited before ChangeScene runs.
            var data = Object.Instantiate(Scenes.CourierPrefab()).GetComponent<LoadingDataCourier>().data = Scenes.BaseLevel(1);
            data.GameMode = mode;
            // Concat appends to the base level's own craft entries; with no craft arguments the
            // array is only copied.
            data.Craft = data.Craft.Concat(craft).ToArray();
            LoadingManager.Instance.ChangeScene("prison1");
            return play;
        }

        // The lessons' items lie on a row in front of the lifted player: left, middle, right.
        const string Left = "-0.2 41 1.2", Middle = "0 41 1.2", Right = "0.2 41 1.2";
        /// <summary>
        /// The right hand grips the left item and the left hand the middle one, then the right hand
        /// brings its item to z 1.25 beside it; the returned string is the Play output for later
        /// asserts.
        /// </summary>
        static string Take(Play play) => play.Do("move right " + Left, "press grip", "move left " + Middle, "press grip left", "move right 0 41 1.25", "wait 1");
        /// <summary>
        /// Drops the left-hand item low and away, sets the right-hand item on the right spot, then
        /// pulls the hand back to z 0.3 out of the row.
        /// </summary>
        static string Cigarette(Play play) => Take(play) + play.Do("release grip left", "move left 0 40.5 0", "move right " + Right, "wait 1", "release grip", "move right 0 41 0.3");
        /// <summary>
        /// Lifts the right-hand item to z 1.6 for half a second and back before both hands release
        /// and withdraw to z 0.3.
        /// </summary>
        static string Moonshine(Play play) => Take(play) + play.Do("move right 0 41 1.6", "wait 0.5", "move right 0 41 1.25", "wait 1", "release grip", "release grip left", "move right 0 41 0.3", "move left 0 41 0.3");
        /// <summary>
        /// Reads only the first step line of the tutorial screen, which each assert compares
        /// exactly.
        /// </summary>
        static string Screen(Play play) => Object.FindObjectOfType<TutorialManager>().transform.Find("TutorialScreen/Steps/Text0").GetComponent<TMPro.TextMeshProUGUI>().text;
        static float PlayerHeight => GameSystemScript.Player.transform.position.y;
        /// <summary>
        /// Decodes the whole file as UTF-8 so asserts can search it for the recorded tutorial
        /// names.
        /// </summary>
        static string Global(Play play) => Encoding.UTF8.GetString(File.ReadAllBytes(play.File("config/global.pbvr")));

        [Fact]
        public void ANewGameOfPrisonOneRunsItsLessonsThenRecordsThemAndReturnsToTheCell()
        {
            using var play = Lessons();
            play.Do("wait 10");
            // Exact float equality: the lesson move must put the player at exactly y 40.
            Assert.Equal(40f, PlayerHeight);
            Assert.Equal("Put it on the paper.", Screen(play));
            Assert.False(play.Session.Find("ButtonSkip").activeSelf);     // nothing was done before
            Take(play);
            Assert.Equal("Roll it up.", Screen(play));
            play.Do("release grip left", "move left 0 40.5 0", "move right " + Right, "wait 1", "release grip", "move right 0 41 0.3");
            Assert.StartsWith("Done!", Screen(play));
            // Eight seconds lets the finished lesson hand over to the next one before its first
            // step is read.
            play.Do("wait 8");
            Assert.Equal("Put it in the bottle.", Screen(play));
            Moonshine(play);
            play.Do("wait 6");
            Assert.Equal(0f, PlayerHeight);
            Assert.False(GameSystemScript.Instance.isTutorial);
            // The recorded names are comma-joined, here in the order the two lessons were run.
            Assert.Equal("Cigarette,Moonshine", GuidanceManager.Instance.TutorialsDone);
            Assert.Contains("Cigarette,Moonshine", Global(play));
            play.Do("wait 10");
            Assert.Single(Object.FindObjectsOfType<GameStartAnnouncer>());   // the date board's trigger, set twice, runs once
        }

        [Fact]
        public void AGiftOpenedByDayRunsItsLessonAndBringsThePlayerBack()
        {
            using var play = Enter("New,1,skipTutorial,0", "TutorialLoader,Moonshine,0.5,0.3,0.3,0,0,0,0");
            play.Do("wait 3");
            var gift = play.Session.Find("TutorialLoader(Clone)");
            // The secondary button is held: after 1 s the gift is still there, and only after 2
            // more seconds and the release is it gone, so opening takes about 3 s of holding.
            play.Do("grab TutorialLoader(Clone)", "press secondary", "wait 1");
            Assert.True(gift.activeSelf);                                  // still shaking
            play.Do("wait 2", "release secondary", "drop", "wait 3");
            Assert.False(gift.activeSelf);
            Assert.Equal(40f, PlayerHeight);
            Assert.Equal("Put it in the bottle.", Screen(play));
            Moonshine(play);
            play.Do("wait 6");
            Assert.Equal(0f, PlayerHeight);
            Assert.Equal("Moonshine", GuidanceManager.Instance.TutorialsDone);
            Assert.Contains("Moonshine", Global(play));
        }

        [Fact]
        public void ChosenTutorialsRunOneAfterAnotherAndEndInTheMenuWithoutASave()
        {
            using var play = Play.AtMenu(1, "Cigarette,Moonshine");
            // The write time is taken before any lesson so the final assert can show the file was
            // rewritten afterwards.
            var global = File.GetLastWriteTimeUtc(play.File("config/global.pbvr"));
            // Both tutorials are chosen by moving their objects into TutorialBox, after the menu
            // pad is placed on Tutorials.
            play.Do("grab Bobby", "move Bobby Tutorials", "wait 2", "drop", "wait 5", "grab Cigarette", "move Cigarette TutorialBox", "grab Moonshine", "move Moonshine TutorialBox");
            play.Do("wait 5");
            Cigarette(play);
            play.Do("wait 8");
            Moonshine(play);
            Assert.Contains("[scene] _MainMenu", play.Do("wait 6"));
            // The replayed tutorials write to the global config but leave the saves folder empty.
            Assert.Empty(Directory.GetFiles(play.File("saves")));
            Assert.True(File.GetLastWriteTimeUtc(play.File("config/global.pbvr")) > global);   // the lessons' record kept
        }

        [Fact]
        public void AWrongItemIsNotCountedAndResetRespawnsTheLesson()
        {
            using var play = Lessons();
            play.Do("wait 10");
            var db = ObjectDatabase.Instance;
            PoolingManager.Create(db.FindRessource("Sugar"), new Vector3(-0.2f, 41f, 0.8f), Quaternion.identity, Clusters.Object);
            PoolingManager.Create(db.FindRessource("Spoon"), new Vector3(0f, 41f, 0.8f), Quaternion.identity, Clusters.Object);
            // Combining Sugar and Spoon yields SugarMix, a real craft that is not a step of the
            // Cigarette lesson, so the screen must not advance.
            play.Do("wait 0.5", "move right -0.2 41 0.8", "press grip", "move left 0 41 0.8", "press grip left", "move right 0 41 0.85", "wait 1", "release grip", "release grip left");
            Assert.Contains(Object.FindObjectsOfType<Ressource>(), r => r.Type == "SugarMix");
            Assert.Equal("Put it on the paper.", Screen(play));              // not a step of this lesson
            Take(play);
            Assert.Equal("Roll it up.", Screen(play));
            // The hands are emptied before clicking Reset so held items do not mix with the
            // respawned ones.
            play.Do("release grip", "release grip left", "move right 0 41 0.3", "move left 0 41 0.3", "click ButtonReset", "wait 3");
            var items = Object.FindObjectsOfType<Ressource>().Where(r => r.transform.position.y > 40).Select(r => r.Type).OrderBy(t => t);
            // Spoon and SugarMix left from the wrong craft are dropped, so the sorted list holds
            // only the lesson's respawned items above y 40.
            Assert.Equal(new[] { "Lighter", "Paper", "Tobacco" }, items.Where(t => t != "Spoon" && t != "SugarMix"));
            Assert.Equal("Put it on the paper.", Screen(play));
        }

        [Fact]
        public void SkipShowsOnlyWhenEveryLessonWasDoneAndEndsTheTutorial()
        {
            using var play = Lessons("Cigarette,Moonshine");
            play.Do("wait 10");
            Assert.True(play.Session.Find("ButtonSkip").activeSelf);
            play.Do("click ButtonSkip", "wait 3");
            Assert.Equal(0f, PlayerHeight);
        }

        [Fact]
        public void AtNightTheGiftStaysShut()
        {
            using var play = Enter("New,1,skipTutorial,0", "TutorialLoader,Moonshine,0.5,0.3,0.3,0,0,0,0");
            var data = Object.FindObjectOfType<LoadingDataCourier>().data;
            data.FirstDay = false;                                              // a later day: the dealer has passed
            data.traderPassed = true;
            // Holding Clock for 6 seconds moves the day on to night, as the next assert confirms.
            play.Do("wait 5", "grab Clock", "wait 6", "drop");
            Assert.True(GameSystemScript.Instance.nightTime);
            // The same hold that opens the gift by day: 4 seconds here, yet it stays active and
            // the player stays in the cell.
            play.Do("grab TutorialLoader(Clone)", "press secondary", "wait 4");
            Assert.True(play.Session.Find("TutorialLoader(Clone)").activeSelf);
            Assert.Equal(0f, PlayerHeight);
        }

        [Fact]
        public void TheNextButtonStartsTheNextLesson()
        {
            using var play = Lessons();
            // Touching 0.5, 41.1, 0.9 with the right hand presses the lesson button, the same
            // motion the Exit test uses.
            play.Do("wait 10", "move right 0.5 41.1 0.9", "wait 0.3", "move right 0 41 0.3", "wait 4");
            Assert.Equal("Put it in the bottle.", Screen(play));
            // Sugar above y 40 shows the Moonshine lesson's items were spawned in the lesson area.
            Assert.Contains(Object.FindObjectsOfType<Ressource>(), r => r.Type == "Sugar" && r.transform.position.y > 40);
        }

        [Fact]
        public void OnTheLastLessonTheButtonReadsExitAndEndsTheTutorial()
        {
            using var play = Enter("New,1,Tutorial,2");                   // prison 1's list 2: Moonshine alone
            Assert.Contains("Text: \"Exit\"", play.Do("wait 10", "look TutorialButton"));
            var o = play.Do("move right 0.5 41.1 0.9", "wait 0.3", "move right 0 41 0.3", "wait 6");
            // The Exit path must finish without any logged exception before the height and flag
            // are checked.
            Assert.DoesNotContain("[exception]", o);
            Assert.Equal(0f, PlayerHeight);
            Assert.False(GameSystemScript.Instance.isTutorial);
        }
    }
}
