/*
 * Plays prison 1 from the main menu through its first day and night and back, checking printed
 * output, the GameSystemScript singleton and the save files. Enter yields a session past the
 * prison's lessons with the announcer arrived. FirstDay, also used by other test classes, reads
 * the five tips and hands Bobby over, which must happen before the clock will switch to night.
 * Several tests take a file's write time before an action and compare it afterwards to prove a
 * save happened.
 */
using System.IO;
using Host;
using Xunit;

namespace Tests
{
    // The prison (issue 4): entering from the menu's pad, days and nights, the clock, the first day, back to the menu.
    public class PrisonTests
    {
        // A new campaign game in prison 1, entered from the menu's pad; the announcer has arrived.
        static Play Enter()
        {
            // EnterPrison already leaves prison 1's lessons with Skip; the extra 10 seconds let
            // the announcer arrive, so each test starts at its first tip.
            var play = Play.AtMenu();
            play.EnterPrison(1);
            play.Do("wait 10");
            return play;
        }

        // The welcome tips read, Bobby dropped in the box, the start button pressed.
        internal static string FirstDay(Play play) => play.Do("click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer",
            "grab Bobby", "move Bobby BobbySellingBox", "drop", "wait 3", "click startButton");

        /// <summary>
        /// A property, so each read returns the instance current at that moment, not one captured
        /// earlier.
        /// </summary>
        static GameSystemScript Game => GameSystemScript.Instance;

        [Fact]
        public void EnteringAPrisonSetsTheCellUpAndSavesAtOnce()
        {
            using var play = Play.AtMenu();
            // The time is taken before entering, so the later comparison proves that entering
            // rewrote the progression file.
            var global = File.GetLastWriteTimeUtc(play.File("config/global.pbvr"));
            play.EnterPrison(1);
            var look = play.Do("look");
            Assert.Contains("Letter(Clone): \"S\"", look);                  // "Saving…"
            Assert.Contains("Plant(Clone)", look);
            Assert.Contains("Tobacco(Clone)", look);
            Assert.Contains("Lighter(Clone)", look);
            // The folder had no saves, and the new game is written as save0 as soon as the prison
            // opens.
            Assert.True(File.Exists(play.File("saves/save0.pbvr")));
            Assert.True(File.GetLastWriteTimeUtc(play.File("config/global.pbvr")) > global);
            // Play seeds Random with a fixed value, but only the range is pinned: 1 to 29
            // inclusive.
            Assert.InRange(Game.laDate, 1, 29);
            Assert.Equal(1, TabReader.Instance.prisonID);
        }

        [Fact]
        public void TheMorningBoardShowsTheDateThenCallsTheAnnouncer()
        {
            using var play = Enter();
            var board = play.Do("look MorningDate(Clone)");
            // The expected text is built from the game's own jour and mois rather than a fixed
            // date. The day number must carry an ordinal suffix, as in 1st or 23rd.
            Assert.Contains("Day: \"" + Game.jour + "\"", board);
            Assert.Matches("Date: \"\\d+(st|nd|rd|th) of " + Game.mois + "\"", board);
            Assert.Contains("Count: \"First day\"", board);
            Assert.Contains("TextWithVisuals: \"Welcome to your new home, inmate.\"", play.Do("look Announcer(Clone)"));   // tip 10, the first day's first
        }

        [Fact]
        public void BobbyInTheBoxClaimsTheStarterPackAndStartEndsTheFirstDay()
        {
            using var play = Enter();
            play.Do("click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer");
            var tobacco = play.Session.Find("Tobacco(Clone)");
            // Tobacco dropped in the box must not count as the trader's item, so traderPassed
            // stays false.
            play.Do("grab Tobacco(Clone)", "move Tobacco(Clone) BobbySellingBox", "drop");
            Assert.True(tobacco.activeSelf);                       // anything but Bobby is pushed back
            Assert.False(CrowdManager.Instance.traderPassed);
            play.Do("grab Bobby", "move Bobby BobbySellingBox", "drop", "wait 3");
            Assert.Contains("Money(Clone)", play.Do("look"));      // the starter pack came out of the hatch
            Assert.True(play.Session.Find("Bobby").activeSelf);
            // Start ends the first day: FIRST_DAY_IN_JAIL is printed, FirstDay turns false, and
            // the trader counts as passed.
            var end = play.Do("click startButton");
            Assert.Contains("FIRST_DAY_IN_JAIL", end);
            Assert.False(Game.FirstDay);
            Assert.True(CrowdManager.Instance.traderPassed);
        }

        [Fact]
        public void TheClockSkipsToNightAndBackToDay()
        {
            using var play = Enter();
            FirstDay(play);
            // The count is taken after the first day, so the night must add exactly one.
            var days = Game.daysPassed;
            // Within a second of the grab, the clock fades to 0 and its hands speed up; five more
            // seconds reach night.
            var skip = play.Do("grab Clock", "wait 1");
            Assert.Contains("[fade] Clock -> 0", skip);
            Assert.True(Game.facteurMultiplicateurAiguilles > 1f);  // the hands spin
            play.Do("wait 5");
            Assert.True(Game.nightTime);
            Assert.Contains("ClockText: \"Night\"", play.Do("look Clock"));
            // The write time is taken at night, so a later time proves the morning saved again.
            var saved = File.GetLastWriteTimeUtc(play.File("saves/save0.pbvr"));
            var morning = play.Do("grab Clock", "wait 6");
            Assert.Contains("DAYS_PASSED", morning);
            Assert.False(Game.nightTime);
            Assert.Equal(days + 1, Game.daysPassed);
            Assert.True(File.GetLastWriteTimeUtc(play.File("saves/save0.pbvr")) > saved);
            Assert.DoesNotContain("[exception]", morning);
        }

        [Fact]
        public void TheClockRefusesByDayBeforeTheDealerHasPassed()
        {
            using var play = Enter();
            // Before FirstDay the dealer has not passed, so the grab only shows hint 25 in the
            // right hint's text image. The expected text comes from GameTextManager, so it follows
            // the game's wording.
            var hint = play.Do("grab Clock", "wait 1", "look RightHint/Parent/TextImg");
            Assert.Contains(GameTextManager.Instance.GetHint(25), hint);
            // Six more seconds, as long as the night fade takes elsewhere, still bring no clock
            // fade.
            Assert.DoesNotContain("[fade] Clock", play.Do("wait 6"));
            Assert.False(Game.nightTime);
        }

        [Fact]
        public void TheNightEndsByItself()
        {
            using var play = Enter();
            FirstDay(play);
            play.Do("grab Clock", "wait 6");
            Assert.True(Game.nightTime);
            // One second past tempsDeLaNuit lets the night run out with no second clock grab.
            // daysPassed then reads 1, counting only this night.
            var o = play.Do("wait " + (Game.tempsDeLaNuit + 1));
            Assert.False(Game.nightTime);
            Assert.Equal(1, Game.daysPassed);
            Assert.Contains("Ending the night patrols", o);
            Assert.Contains("Count: \"Day 2\"", play.Do("wait 2", "look MorningDate(Clone)"));  // no morning search on this path
            Assert.DoesNotContain("[exception]", o);
        }

        [Fact]
        public void TheFairyAndArrowsGuideTheFirstDay()
        {
            using var play = Enter();
            play.Do("click okAnnouncer", "click okAnnouncer");
            Assert.Contains("Arrow(Clone)", play.Do("wait 1", "look"));   // a tip points at the clock
            FirstDay(play);
            // 10.5 seconds after the first day ends, the fairy is present.
            Assert.Contains("FaeryBobby(Clone)", play.Do("wait 10.5", "look"));
            // Night via the clock, then 12 more seconds: more than the fairy needed to appear by
            // day.
            play.Do("grab Clock", "wait 6", "wait 12");
            Assert.DoesNotContain("FaeryBobby(Clone)", play.Do("look"));   // stopped at the night
        }

        [Fact]
        public void ShakingBobbyGoesBackToTheMenuAndLettingGoEarlyResets()
        {
            using var play = Enter();
            // Secondary is held about a second with Bobby grabbed, then released: no scene fade
            // starts. The next press must then last its own five seconds before the menu loads.
            var early = play.Do("grab Bobby", "press secondary", "wait 1", "release secondary", "wait 2");
            Assert.DoesNotContain("[fade] SceneChange -> 0", early);
            var back = play.Do("press secondary", "wait 5");
            Assert.Contains("[scene] _MainMenu", back);
            Assert.DoesNotContain("[exception]", back);
        }
    }
}
