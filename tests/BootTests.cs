using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Tests
{
    // Issue 2: the boot scene (platform, settings, logos) and the first-run comfort choice.
    public class BootTests
    {
        [Fact]
        public void FirstRunShowsLogosThenComfortChoice()
        {
            using var play = new Play();
            string shown = play.Do("look", "wait 30", "look");
            Assert.Contains("scene Boot", shown);
            Assert.Contains("scene StandingChoiceMenu", shown);
            Assert.DoesNotContain("[exception]", shown);
            Assert.Matches("Label: \"[^\"]+\"", shown);
            Assert.Equal("none,auto,1,1", File.ReadAllText(play.File("Game/platformInfo.truc")));
        }

        [Fact]
        public void ChangingTheLevelAndApplyingSavesItAndGoesToCalibration()
        {
            using var play = new Play();
            play.Do("wait 30");
            string before = play.Do("look StandingChoice");
            string shown = play.Do("click Next", "look StandingChoice", "click Apply", "wait 5");
            Assert.NotEqual(before, shown.Substring(0, before.Length));
            Assert.EndsWith(",Standing", File.ReadAllText(play.File("config/settings.truc")));
            Assert.Contains("[scene] CalibrationMenu", shown);
        }

        [Fact]
        public void EachLaunchOfTheStartProgramDrawsItsOwnGame()
        {
            // Three launches (processes) of a returning player who starts prison 1 from the menu's pad: not all the same stock.
            var shown = Enumerable.Range(0, 3).Select(_ =>
            {
                string root = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(root, "config"));
                File.WriteAllText(Path.Combine(root, "config/settings.truc"), "auto,1,1,True,False,0,0,0,0,0,0,1,auto");
                using (var f = File.Create(Path.Combine(root, "config/global.pbvr")))
                    new BinaryFormatter().Serialize(f, new GlobalProgressionDataV2 { version = "1.5.11.0", lastPrisonUnlockedID = 1, tutorialsDone = "Cigarette,Moonshine" });
                var run = Process.Start(new ProcessStartInfo("dotnet", $"\"{typeof(Host.Session).Assembly.Location}\" --root \"{root}\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
                run.StandardInput.Write("wait 12\ngrab Bobby\nmove Bobby Prison1\nwait 2\ndrop\nwait 3\nlook Tablet\n");
                run.StandardInput.Close();
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                Directory.Delete(root, true);
                Assert.Contains("[scene] prison1", output);
                return output;
            }).ToList();
            Assert.True(shown.Distinct().Count() > 1);
        }

        [Fact]
        public void SavedSettingsAreAppliedAtStart()
        {
            using var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                File.WriteAllText(Path.Combine(root, "config/settings.truc"), "French,0.25,0.5,False,True,0,0,0,0,0,0,1,None");
            });
            Assert.Equal(0.25f, AkSoundEngine.Rtpc["music_volume"]);
            Assert.Equal(Languages.French, GameTextManager.Instance.currentLanguage);
        }
    }
}
