/*
 * Checks the hand hints, the wall blink, Bobby's hint bubble and the comfort tip in prison 1,
 * which is reached from the menu's pad after whatever menu actions a test passes; hint state is
 * read through HintManager.One and through the look output.
 */
using Xunit;

namespace Tests
{
    // Hints by the hand, the wall blink, the comfort tip (issue 12).
    public class ControlTests
    {
        // Prison 1 from the menu's pad, after these actions in the menu.
        static Play Prison(params string[] menu)
        {
            var play = Play.AtMenu();
            play.Do(menu);
            play.EnterPrison(1);
            play.Do("wait 10");
            return play;
        }

        static Hint RightHint => HintManager.One.RightHint;

        [Fact]
        public void HoveringTheClockShowsItsHintByTheHandAndLeavingHidesIt()
        {
            using var play = Prison();
            Assert.Contains("the clock to skip to the night", play.Do("move right Clock", "wait 1", "look RightHint/Parent/TextImg"));
            Assert.True(RightHint.active);
            // Carriage returns are dropped so that "scale: 0\n" matches with either line ending;
            // the newline keeps it from matching a scale such as 0.5.
            Assert.Contains("scale: 0\n", play.Do("move right 0 1 0", "wait 1", "look RightHint/Parent").Replace("\r", ""));
            Assert.False(RightHint.active);
        }

        [Fact]
        public void FurnitureHintsOnlyByDayAndTabletTagsNameTheirItem()
        {
            using var play = Prison();
            Assert.Contains("to move this furniture", play.Do("move right Plant(Clone)", "wait 0.5", "look RightHint/Parent/TextImg"));
            play.Do("move right 0 1 0", "wait 1");
            // Pointing the left hand at an object's tag names its item in the left hint, and
            // pointing at the tablet hides that hint again.
            Assert.Contains("Tobacco", play.Do("point ObjectTag(Clone) left", "look LeftHint/Parent/TextSolo"));
            Assert.True(HintManager.One.LeftHint.active);
            play.Do("point Tablet left");
            Assert.False(HintManager.One.LeftHint.active);
            PrisonTests.FirstDay(play);
            // Holding the clock for six seconds brings the night, and after that hovering the
            // plant gives no hint.
            play.Do("grab Clock", "wait 6", "drop", "move right Plant(Clone)", "wait 0.5");
            Assert.True(GameSystemScript.Instance.nightTime);
            Assert.False(RightHint.active);
        }

        [Fact]
        public void TheHeadInAWallBlanksTheViewOnceUntilItComesOut()
        {
            using var play = Prison();
            string inWall = play.Do("move Head 1.6 1.7 0", "wait 1");
            // Inside the wall the view fades to 0 exactly once during that second, not again on
            // each frame.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(inWall, "WallBlink -> 0"));
            Assert.Contains("[fade] WallBlink -> 1", play.Do("move Head 0 1.7 0", "wait 0.2"));
            Assert.DoesNotContain("WallBlink", play.Do("move Head 0 1.7 -1.6", "wait 0.2"));   // the bars side
        }

        [Fact]
        public void BobbysHintShowsWhileHeldAndShrinksWhenLetGo()
        {
            using var play = Prison();
            Assert.Contains("scale: 0", play.Do("look BobbyHint/Bubble"));
            // While Bobby is held, the bubble's look output has no scale line at all.
            Assert.DoesNotContain("scale", play.Do("grab Bobby", "wait 1", "look BobbyHint/Bubble"));
            Assert.Contains("scale: 0", play.Do("drop", "wait 1", "look BobbyHint/Bubble"));
        }

        [Fact]
        public void TheComfortTipShowsAfterAComfortChangeUntilAGrip()
        {
            using (var unchanged = Prison()) Assert.False(unchanged.Session.Find("ComfortTip").activeSelf);
            // The comfort option is stepped twice and applied from the menu's options pad before
            // the prison is entered.
            using var play = Prison("grab Bobby", "move Bobby Options", "wait 4", "drop", "click ComfortNext", "click ComfortNext", "click Apply", "wait 4");
            Assert.True(play.Session.Find("ComfortTip").activeSelf);
            // One grip press hides the tip and clears confortChanged.
            play.Do("move right 0 1 0.5", "press grip", "wait 0.1");
            Assert.False(play.Session.Find("ComfortTip").activeSelf);
            Assert.False(GuidanceManager.Instance.confortChanged);
        }
    }
}
