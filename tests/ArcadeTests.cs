/*
 * Drives arcade mode end to end through a Play session, sending text commands such as grab, move,
 * wait and click and asserting on the text they return and on the game's singletons. Menu writes a
 * settings file and a binary progression file into the session's root, then waits for the main
 * menu. Round builds on it by dropping Bobby on the arcade pad and clicking through the
 * announcer's tips, so most tests begin just before the start button. Stock and Lever work the
 * restock lever, Items counts what the hatch delivered, and Kept reads the progression file back
 * to check the high score.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Arcade mode (issue 10): a round started from the menu, selling for score against the clock, its end.
    public class ArcadeTests
    {
        /// <summary>
        /// Read on each use rather than held, so it gives whatever GameSystemScript.Instance is at
        /// the moment the assertion runs.
        /// </summary>
        static GameSystemScript Game => GameSystemScript.Instance;

        // A returning player in the main menu: settings, and global.pbvr with these tutorials done and this high score.
        static Play Menu(string tutorials, int highScore = 0)
        {
            // The setup runs on the session's root folder; the config folder is made first because
            // File.WriteAllText and File.Create do not create missing folders.
            var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                File.WriteAllText(Path.Combine(root, "config/settings.truc"), "auto,1,1,True,False,0,0,0,0,0,0,1,auto");
                using var f = File.Create(Path.Combine(root, "config/global.pbvr"));
                // Written with BinaryFormatter so that Kept can read it back the same way; the
                // tutorials string decides what the arcade bank holds, and an empty one keeps the
                // pad locked.
                new BinaryFormatter().Serialize(f, new GlobalProgressionDataV2 { version = "1.5.11.0", lastPrisonUnlockedID = 1, tutorialsDone = tutorials, arcadeHighScore = highScore });
            }, 10);
            Assert.Contains("[scene] _MainMenu", play.Do("wait 12"));
            return play;
        }

        static GlobalProgressionDataV2 Kept(Play play)
        {
            using var f = File.OpenRead(play.File("config/global.pbvr"));
            return (GlobalProgressionDataV2)new BinaryFormatter().Deserialize(f);
        }

        // An arcade round started from the menu's arcade pad, its tips read up to the start button.
        static Play Round(string tutorials = "Cigarette,Moonshine", int highScore = 0)
        {
            var play = Menu(tutorials, highScore);
            // Carrying Bobby onto the Arcade pad and dropping him loads a prison scene; the regex
            // accepts any prison number.
            Assert.Matches("\\[scene\\] prison\\d", play.Do("grab Bobby", "move Bobby Arcade", "wait 1.5", "drop", "wait 6"));
            // Four clicks go through the announcer's tips, leaving the start button as the next
            // thing to click.
            play.Do("click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer");
            return play;
        }

        // The restock lever's handle pulled toward the player (dir 1) or pushed back (dir -1).
        static string Lever(Play play, int dir)
        {
            // The handle target is 0.2 above the lever and 0.2 × dir along z: dir 1 puts it 0.2
            // forward, dir -1 puts it 0.2 back, and dir 0 puts it straight above, which the
            // selling test uses as the upright position.
            var p = play.Session.Find("RestockLever").transform.position + new Vector3(0, 0.2f, 0.2f * dir);
            // InvariantCulture keeps a dot as the decimal separator, so 0.2 is sent as "0.2" and
            // not "0,2".
            return string.Format(CultureInfo.InvariantCulture, "move Handle {0} {1} {2}", p.x, p.y, p.z);
        }

        // Which kinds the hatch hands out is random: the restock lever is pulled (and pushed back) until these have come.
        static void Stock(Play play, params string[] kinds)
        {
            play.Do("grab Handle");
            // At most ten pull-and-push cycles. The check runs before each cycle, so if every kind
            // is already present, or no kind is asked for, the lever is never pulled; items that
            // were there before the call count too.
            for (int i = 0; i < 10 && !kinds.All(k => Object.FindObjectsOfType<Ressource>().Any(r => r.Type == k)); i++)
                play.Do(Lever(play, 1), "wait 3", Lever(play, -1), "wait 0.5");
            play.Do("drop");
        }

        // Waits out what is left of the round's time.
        static string RunOut() => string.Format(CultureInfo.InvariantCulture, "wait {0}", Game.tempsDeLaNuit - Game.valeurActuelleNuit);

        /// <summary>
        /// Only instantiated objects, whose names end in "(Clone)", are counted, and Plant is left
        /// out, so the count is what the hatch delivered.
        /// </summary>
        static int Items => Object.FindObjectsOfType<Ressource>().Count(r => r.name.EndsWith("(Clone)") && r.Type != "Plant");

        [Fact]
        public void TheArcadePadStartsARoundWithTheItemsOfTheTutorialsDone()
        {
            using var play = Menu("Cigarette");
            Assert.False(play.Session.Find("ArcadeLock").activeInHierarchy);
            string shown = play.Do("grab Bobby", "move Bobby Arcade", "wait 1.5", "drop", "wait 6", "look");
            Assert.Matches("\\[scene\\] prison\\d", shown);
            Assert.DoesNotContain("[exception]", shown);
            Assert.True(Game.ArcadeMode);
            // With only the Cigarette tutorial done, the bank holds that chain in this order: the
            // two ingredients, then the product.
            Assert.Equal(new[] { "Tobacco", "Paper", "Cigarette" }, Game.arcadeBank.bank.Select(b => b.name));
            Assert.Contains("ArcadeStation", shown);
            Assert.Contains("Welcome to arcade mode!", play.Do("wait 3", "look Announcer(Clone)"));
            // Passes when the saves folder is missing or empty, so starting a round writes no
            // save.
            Assert.False(Directory.Exists(play.File("saves")) && Directory.GetFiles(play.File("saves")).Length > 0);
        }

        [Fact]
        public void WithNoTutorialDoneThePadRefusesAndTheLockStays()
        {
            using var play = Menu("");
            Assert.DoesNotContain("[scene]", play.Do("grab Bobby", "move Bobby Arcade", "wait 3"));
            Assert.True(play.Session.Find("ArcadeLock").activeInHierarchy);
            Assert.Null(AdaptativeArcadeCarier.Instance.arcadeBank.FirstOrDefault());
            Assert.Null(Object.FindObjectOfType<LoadingDataCourier>());
            Assert.False(MenuManager.Instance.loading);
        }

        [Fact]
        public void TheStartButtonStartsTheNightAndTheFirstItems()
        {
            using var play = Round();
            Assert.True(Game.ArcadeMode);
            var start = play.Do("click startButton", "wait 10", "look");
            Assert.Contains("[fade] Clock -> 0", start);
            Assert.True(Game.nightTime && Game.arcadeBank.hasStarted);
            // Five items come with the start, and after the ten seconds waited the Time label
            // shows between 02:50 and 02:59.
            Assert.Equal(5, Items);
            Assert.Matches("Time: \"02:5\\d\"", start);
            Assert.Contains("Score: \"0\"", start);
        }

        [Fact]
        public void SellingScoresAndAddsTimeAnUnboughtItemBouncesTheLeverRestocks()
        {
            using var play = Round();
            play.Do("click startButton", "wait 10");
            Stock(play, "Cigarette", "Moonshine", "Tobacco");
            var sold = Object.FindObjectsOfType<Ressource>().Where(r => r.Type == "Cigarette" || r.Type == "Moonshine").Select(r => r.Type).Distinct().ToArray();
            Assert.Equal(2, sold.Length);
            float night = Game.tempsDeLaNuit;
            foreach (var type in sold)
                play.Do("grab " + type + "(Clone)", "move " + type + "(Clone) ArcadeSellingBox", "drop");
            Assert.Equal(320, Game.arcadeScore);                   // (12 + 20) × 10
            Assert.Equal(2, AkSoundEngine.Events.Count(e => e == "Sfx_Merch_Sell"));   // one sale sound each
            Assert.Equal(night + 2 * Game.timeBonusPerObject, Game.tempsDeLaNuit);
            var look = play.Do("look");
            Assert.Contains("Score: \"320\"", look);
            Assert.Contains("FloatingScore", look);
            // One of the floating scores reads 200, which is the 20-point sale times ten.
            Assert.Contains("Text: \"200\"", look);

            int before = Items;
            play.Do("grab Handle", Lever(play, 1), "wait 3", "drop");
            Assert.Contains("Play_SFX_Lever_Pull", AkSoundEngine.Events);
            Assert.Equal(before + 5, Items);
            play.Do("grab Handle", Lever(play, 0), "wait 0.5", Lever(play, 1), "wait 3", "drop");
            Assert.Equal(before + 5, Items);                      // upright again is not far enough back for a new pull

            var tobacco = play.Session.Find("Tobacco(Clone)");
            var at = tobacco.transform.position;
            play.Do("move Tobacco(Clone) ArcadeSellingBox", "wait 0.5");
            Assert.True(tobacco.activeSelf);
            Assert.True(tobacco.transform.position.y > at.y + 1f);  // pushed back out, not bought
            Assert.Equal(320, Game.arcadeScore);

            Stock(play, sold[0]);                                  // the first sales' puffs are back in the pool by now
            var again = play.Do("grab " + sold[0] + "(Clone)", "move " + sold[0] + "(Clone) ArcadeSellingBox", "drop", "wait 0.5", "look");
            Assert.Contains("FloatingScore", again);               // a reused puff shows its score for its second, as a new one does
        }

        [Fact]
        public void TheLeverIsIgnoredByDayAndWhileItemsStillCome()
        {
            using var play = Round();
            play.Do("grab Handle", Lever(play, 1), "wait 2");
            Assert.Equal(0, Items);                               // by day, before the round
            // After the start's five items, the first pull brings five more; the second pull, 0.5
            // seconds later while those are still arriving, brings none.
            play.Do(Lever(play, -1), "click startButton", "wait 10", Lever(play, 1), "wait 0.5", Lever(play, -1), Lever(play, 1), "wait 4");
            Assert.Equal(10, Items);                              // the second pull came while items were coming
        }

        [Fact]
        public void WhenTimeRunsOutTheAnnouncerGivesTheScoreAndQuitGoesToTheMenu()
        {
            // One Moonshine sells for 200, which beats the stored 150, so 200 has to end up in
            // global.pbvr and on the cabinet.
            using var play = Round(highScore: 150);
            play.Do("click startButton", "wait 10");
            Stock(play, "Moonshine");
            play.Do("grab Moonshine(Clone)", "move Moonshine(Clone) ArcadeSellingBox", "drop");
            var end = play.Do(RunOut(), "wait 8", "look Announcer(Clone)");
            Assert.False(Game.nightTime);
            Assert.Contains("Score to beat: 200", end);
            Assert.Contains("quitButton", end);
            Assert.Contains("[scene] _MainMenu", play.Do("click quitButton", "wait 3"));
            Assert.Equal(200, Kept(play).arcadeHighScore);
            Assert.EndsWith("200", play.Session.Find("Cabinet/Score").GetComponent<TMPro.TMP_Text>().text);
            Assert.False(Directory.Exists(play.File("saves")) && Directory.GetFiles(play.File("saves")).Length > 0);
        }

        [Fact]
        public void ALowerScoreKeepsTheHighScore()
        {
            // Nothing is sold, so the round ends at 0 and the stored 5000 stays.
            using var play = Round(highScore: 5000);
            play.Do("click startButton", "wait 10");
            play.Do(RunOut(), "wait 8", "click quitButton", "wait 3");
            Assert.Equal(5000, Kept(play).arcadeHighScore);
            Assert.EndsWith("5000", play.Session.Find("Cabinet/Score").GetComponent<TMPro.TMP_Text>().text);
        }
    }
}
