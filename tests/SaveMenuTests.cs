using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Issue 5: the saves desk (folders, stamp, shredder), sandbox setup and the tutorial replay selection.
    public class SaveMenuTests
    {
        // A game past the first run, in the given menu scene (reached as the main menu's pads ask for it).
        static Play InScene(string scene, string tutorialsDone = "")
        {
            var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                File.WriteAllText(Path.Combine(root, "config/settings.truc"), "English,1,1,False,True,0,0,0,0,0,0,1,None");
            });
            play.Do("wait 6");
            GuidanceManager.Instance.TutorialsDone = tutorialsDone;
            LoadingManager.Instance.ChangeScene(scene);
            play.Do("wait 5");
            return play;
        }

        [Fact]
        public void SandboxBoxFilledThenStartBeginsTheChosenPrison()
        {
            using var play = InScene("SandboxSelection");
            string shown = play.Do("grab Rope", "move Rope CardboardBox", "grab Prison3", "move Prison3 CardboardBox",
                "grab Clock20", "move Clock20 CardboardBox", "look Board", "click StartButton", "wait 5");
            Assert.Contains("Rope: \"Rope\"", shown);
            Assert.Contains("Days: \"20\"", shown);
            Assert.Contains("Starting sandbox mode in prison 3 with starting items Rope and duration 20.", shown);
            Assert.Contains("[scene] prison3", shown);
            var game = GameSystemScript.Instance;
            Assert.True(game.SandboxMode);
            Assert.Equal(20, game.dayMax);
            Assert.Equal(new[] { "Sugar", "Spoon" }, System.Array.ConvertAll(game.starterPack, o => o.name));
        }

        [Fact]
        public void SandboxBoxRefusesToStartUntilFullAndSwapsAChoice()
        {
            using var play = InScene("SandboxSelection");
            string shown = play.Do("grab Clock5", "move Clock5 CardboardBox", "grab Prison1", "move Prison1 CardboardBox",
                "click StartButton", "grab Clock10", "move Clock10 CardboardBox", "look Days", "look Clock5");
            Assert.Contains("StartButton is not clickable now", shown);
            Assert.Contains("Days: \"10\"", shown);
            Assert.Contains("Clock5 at (0.5 0.9 0.3)", shown);
            Assert.DoesNotContain("[scene] prison", shown + play.Do("wait 5"));
        }

        [Fact]
        public void TutorialSelectionTakesDoneItemsAndLoadsPrison1()
        {
            using var play = InScene("_TutorialSelection", "Cigarette,Moonshine");
            string shown = play.Do("look Shelf", "grab Cigarette", "move Cigarette TutorialBox");
            Assert.Contains("Padlock Tobacco", shown);
            Assert.DoesNotContain("Padlock Cigarette", shown);
            Assert.Equal("Cigarette", TutorialSelectionCarier.Instance.tutorials);
            shown = play.Do("grab Moonshine", "move Moonshine TutorialBox", "wait 5");
            Assert.Contains("[scene] prison1", shown);
            var tutorials = Object.FindObjectOfType<TutorialManager>();
            Assert.Equal("Cigarette,Moonshine", tutorials.Tutorials[0]);
            Assert.True(tutorials.OneShot);
            Assert.True(TutorialSelectionCarier.Instance == null);          // spread, then gone
        }

        [Fact]
        public void TutorialBoxRefusesLockedAndNonContrabandItems()
        {
            using var play = InScene("_TutorialSelection", "Cigarette,Lighter");
            string shown = play.Do("grab Tobacco", "grab Lighter", "move Lighter TutorialBox", "look Shelf");
            Assert.Contains("Tobacco cannot be held", shown);
            Assert.Contains("Lighter", shown);
            Assert.Equal("", TutorialSelectionCarier.Instance.tutorials);
        }
    }
}
