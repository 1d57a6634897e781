/*
 * Exercises the scenes the main menu's pads open: the saves desk built from the files in saves/,
 * the sandbox box, and the tutorial shelf. InScene and WithSaves reach them by scripted play, so
 * every save on disk was written by the game itself. Read deserializes a save with BinaryFormatter
 * so the desk's labels and the loaded game can be compared with what was stored. Tests check
 * printed output, file presence, and singletons such as GameSystemScript and
 * TutorialSelectionCarier.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Issue 5: the saves desk (folders, stamp, shredder), sandbox setup and the tutorial replay selection.
    public class SaveMenuTests
    {
        // A returning player with prisons up to unlock open and these lessons done, in the scene the menu's pad opens.
        static Play InScene(string pad, int unlock = 1, string tutorialsDone = "")
        {
            // unlock and tutorialsDone go into global.pbvr before boot. Bobby is then carried to
            // the named pad and dropped, with five seconds left for the scene change.
            var play = Play.AtMenu(unlock, tutorialsDone);
            play.Do("grab Bobby", "move Bobby " + pad, "wait 2", "drop", "wait 5");
            return play;
        }

        // Saves made by playing: prison 1 entered from the menu's pad once per save, each time back to the menu by shaking Bobby.
        static Play WithSaves(int count)
        {
            var play = Play.AtMenu();
            // Each pass enters prison 1, which saves at once, then holds secondary for five
            // seconds with Bobby grabbed to return to the menu. With count 0 the play stays as
            // AtMenu left it.
            for (int i = 0; i < count; i++)
            {
                play.EnterPrison(1);
                play.Do("grab Bobby", "press secondary", "wait 5", "release secondary", "wait 3");
            }
            return play;
        }

        static SaveDataV2 Read(string file)
        {
            // The cast expects the file to hold a SaveDataV2; the stream is closed when the method
            // returns.
            using var s = File.OpenRead(file);
            return (SaveDataV2)new BinaryFormatter().Deserialize(s);
        }

        [Fact]
        public void EachSaveFileIsAFolderOnTheDeskAndAnEmptyFileIsSkipped()
        {
            using var play = WithSaves(1);
            // One save comes from WithSaves and a second from entering again. The empty save7 is
            // written while in the prison, so the desk built on return sees three files.
            play.EnterPrison(1);
            File.WriteAllText(play.File("saves/save7.pbvr"), "");
            string shown = play.Do("grab Bobby", "press secondary", "wait 5", "release secondary", "wait 3", "look");
            // Two folders, not three: the empty file gets no folder.
            Assert.Equal(2, Regex.Matches(shown, "Mode: \"Prison 1\"").Count);
            foreach (var n in new[] { 0, 1 })
            {
                // Each label is checked against that save's own metadata. The date is matched only
                // as a prefix, in its short form.
                var save = Read(play.File("saves/save" + n + ".pbvr"));
                Assert.Contains("Name: \"" + save.metaData.name + "\"", shown);
                Assert.Contains("Date: \"" + save.metaData.saveDateTime.ToShortDateString(), shown);
            }
            Assert.Contains("Days: \"0 days\"", shown);
            Assert.Contains("Cash: \"0$\"", shown);
            Assert.DoesNotContain("[exception]", shown);
            // The stamp goes onto the folder, off to the desk and back onto the folder before the
            // wait.
            string stamped = play.Do("grab Stamp", "move Stamp PhysicalFile(Clone)", "move Stamp Desk", "move Stamp PhysicalFile(Clone)", "wait 6");
            Assert.Contains("[scene] prison1", stamped);                        // the stamped folder loads past the empty file
            Assert.DoesNotContain("[exception]", stamped);
        }

        [Fact]
        public void StampingAFolderLoadsItsPrisonAsSavedAndOnlyOnce()
        {
            using var play = WithSaves(1);
            var save = Read(play.File("saves/save0.pbvr"));
            string shown = play.Do("grab Stamp", "move Stamp PhysicalFile(Clone)", "move Stamp Desk", "move Stamp PhysicalFile(Clone)", "wait 6", "look");
            // Exactly one scene load, even though the stamp touched the folder twice.
            Assert.Single(Regex.Matches(shown, "\\[scene\\] prison1"));
            var game = GameSystemScript.Instance;
            Assert.Equal(save.gameSystemData.DaysPassed, game.daysPassed);
            // laDate is stored packed with a second value; only the date part is compared with the
            // live game.
            GameSystemData.laDate_stat2_Packer.Unpack(save.gameSystemData.laDate, out int date, out int _);
            Assert.Equal(date, game.laDate);
            Assert.Equal(save.progressionData.actualTier, DealerDatabase.Instance.actualTier);
            foreach (var item in new[] { "Plant(Clone)", "Tobacco(Clone)", "Paper(Clone)", "Lighter(Clone)" }) Assert.Contains(item, shown);
            Assert.Equal("0", save.metaData.saveID.ToString());
            // The game loaded from save0 keeps 0 as saveIDToSave.
            Assert.Equal(0, SaveManagerCommon.Instance.saveIDToSave);
            Assert.DoesNotContain("[exception]", shown);
        }

        [Fact]
        public void ShreddingDeletesTheSaveButGrabbingTheShredderFirstHandsTheFolderBack()
        {
            using var play = WithSaves(1);
            Assert.DoesNotContain("[exception]", play.Do("grab Shredder", "drop"));   // empty: nothing to hand back
            // The folder goes into the shredder and its button is grabbed, then the shredder is
            // grabbed within two seconds. The folder must come back active and the file must
            // remain.
            string early = play.Do("grab PhysicalFile(Clone)", "move PhysicalFile(Clone) Shredder", "grab ShredderButton left", "wait 2", "grab Shredder", "look PhysicalFile(Clone)", "wait 6");
            Assert.DoesNotContain("(inactive)", early);
            Assert.True(File.Exists(play.File("saves/save0.pbvr")));
            // This time the full six seconds pass, so the file is deleted and the folder object is
            // gone. Find throws ArgumentException when nothing matches that name.
            string shown = play.Do("move PhysicalFile(Clone) Shredder", "grab ShredderButton left", "wait 6", "look Desk");
            Assert.False(File.Exists(play.File("saves/save0.pbvr")));
            Assert.Throws<System.ArgumentException>(() => play.Session.Find("PhysicalFile(Clone)"));
            Assert.DoesNotContain("[exception]", shown);
        }

        [Fact]
        public void SandboxBoxFilledThenStartBeginsTheChosenPrison()
        {
            using var play = InScene("Sandbox", 3);                            // the menu opens the sandbox from prison 3 on
            // A rope, prison 3 and two clocks go into the box. The second clock replaces the
            // first, so the duration is 20, as the start line below confirms.
            string shown = play.Do("grab Rope", "move Rope CardboardBox", "grab Prison3", "move Prison3 CardboardBox",
                "grab Clock5", "move Clock5 CardboardBox", "grab Clock20", "move Clock20 CardboardBox", "look Board", "wait 1", "click StartButton", "wait 5");   // the button flashes, then stays
            Assert.Single(Regex.Matches(shown, "Starting sandbox mode"));      // the clock swapped with the box full: one click, one game
            Assert.Contains("Rope: \"Rope\"", shown);
            Assert.Contains("Days: \"20\"", shown);
            Assert.Contains("Starting sandbox mode in prison 3 with starting items Rope and duration 20.", shown);
            Assert.Contains("[scene] prison3", shown);
            Assert.DoesNotContain("[exception]", shown);
            var game = GameSystemScript.Instance;
            Assert.True(game.SandboxMode);
            // dayMax takes the chosen clock's 20 days.
            Assert.Equal(20, game.dayMax);
            // The starter pack is prison 3's Sugar and Spoon, in that order.
            Assert.Equal(new[] { "Sugar", "Spoon" }, System.Array.ConvertAll(game.starterPack, o => o.name));
            Assert.NotNull(game.starterPack[0].GetComponent<MainCraftScript>());   // the prison's own Sugar, the one crafting takes
        }

        [Fact]
        public void SandboxBoxRefusesToStartUntilFullAndSwapsAChoice()
        {
            using var play = InScene("Sandbox", 3);
            // Clock5 and Prison1 alone leave the box short, so StartButton refuses the click.
            // Clock10 then replaces Clock5, which is put back at its rest position.
            string shown = play.Do("grab Clock5", "move Clock5 CardboardBox", "grab Prison1", "move Prison1 CardboardBox",
                "click StartButton", "grab Clock10", "move Clock10 CardboardBox", "look Days", "look Clock5");
            Assert.Contains("StartButton is not clickable now", shown);
            Assert.Contains("Days: \"10\"", shown);
            Assert.Contains("Clock5 at (0.5 0.9 0.3)", shown);
            // No prison scene loads, even five seconds later.
            Assert.DoesNotContain("[scene] prison", shown + play.Do("wait 5"));
        }

        [Fact]
        public void TutorialSelectionTakesDoneItemsAndLoadsPrison1()
        {
            using var play = InScene("Tutorials", 1, "Cigarette,Moonshine");
            // The shelf padlocks items whose lesson is not done: Tobacco is locked, while
            // Cigarette, listed as done, is not.
            string shown = play.Do("look Shelf", "grab Cigarette", "move Cigarette TutorialBox");
            Assert.Contains("Padlock Tobacco", shown);
            Assert.DoesNotContain("Padlock Cigarette", shown);
            // After one item, the carrier holds just that name.
            Assert.Equal("Cigarette", TutorialSelectionCarier.Instance.tutorials);
            // With Moonshine added as the second item, prison 1 loads within five seconds.
            shown = play.Do("grab Moonshine", "move Moonshine TutorialBox", "wait 5");
            Assert.Contains("[scene] prison1", shown);
            var tutorials = Object.FindObjectOfType<TutorialManager>();
            // The TutorialManager receives the comma-joined choice as its first entry and runs as
            // OneShot.
            Assert.Equal("Cigarette,Moonshine", tutorials.Tutorials[0]);
            Assert.True(tutorials.OneShot);
            // == null is Unity's overloaded check, which also holds for a destroyed object.
            Assert.True(TutorialSelectionCarier.Instance == null);          // spread, then gone
        }

        [Fact]
        public void TutorialBoxRefusesLockedAndNonContrabandItems()
        {
            using var play = InScene("Tutorials", 1, "Cigarette,Lighter");
            // Tobacco is locked, so it cannot be held. Lighter's lesson is done, but it still
            // stays on the shelf and the carrier stays empty.
            string shown = play.Do("grab Tobacco", "grab Lighter", "move Lighter TutorialBox", "look Shelf");
            Assert.Contains("Tobacco cannot be held", shown);
            Assert.Contains("Lighter", shown);
            Assert.Equal("", TutorialSelectionCarier.Instance.tutorials);
        }
    }
}
