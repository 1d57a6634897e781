/*
 * Boots fresh sessions. With no files, the boot scene shows the logos, then the comfort choice,
 * and writes platformInfo.truc. Applying a comfort level saves it and goes on to calibration.
 * Saved settings, including bare language codes, are applied when a session starts.
 */
using System.IO;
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
            // Only the start of the later output is compared with the earlier look, so clicking
            // Next must change what StandingChoice shows.
            Assert.NotEqual(before, shown.Substring(0, before.Length));
            // The comfort level is stored as the last field of the settings line.
            Assert.EndsWith(",Standing", File.ReadAllText(play.File("config/settings.truc")));
            Assert.Contains("[scene] CalibrationMenu", shown);
        }

        [Fact]
        public void SavedSettingsAreAppliedAtStart()
        {
            using var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                File.WriteAllText(Path.Combine(root, "config/settings.truc"), "French,0.25,0.5,False,True,0,0,0,0,0,0,1,None");
            });
            // The second field, 0.25, reaches the sound engine as the music_volume RTPC.
            Assert.Equal(0.25f, AkSoundEngine.Rtpc["music_volume"]);
            Assert.Equal(Languages.French, GameTextManager.Instance.currentLanguage);

            foreach (var (code, language) in new[] { ("ja", Languages.Japanese), ("zh-Hant", Languages.TraditionalChinese) })   // a bare language or script code
            {
                File.WriteAllText(play.File("config/settings.truc"), code + ",0.25,0.5,False,True,0,0,0,0,0,0,1,None");
                // A second Session on the same root reads the rewritten settings again; its output
                // is thrown away.
                new Host.Session(play.Root, new StringWriter()).Start();
                Assert.Equal(language, GameTextManager.Instance.currentLanguage);
            }
        }
    }
}
