/*
 * Tests the cell's mechanics in prison 1 without playing up to it from the menu. Enter boots a
 * session, builds the menu's loading courier by hand from Scenes.BaseLevel(1) with the first day
 * over and any extra Craft lines, then switches to the prison scene. Tests move and grip hands
 * with Play commands, use Night to turn day to night, and check component state such as
 * MainCraftScript.Type, Meuble.isBox and BoxScript capacity, as well as the output, for
 * exceptions. The last test goes back to the menu and reloads the save to check that crates and
 * half-made items persist.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // In the cell (issue 6): crafting, furniture, crates, flows, the machines, the rule book and the cards.
    public class CraftingTests
    {
        // Prison 1 entered from a save as the menu's courier brings it: the starting cell plus the lines given, the first day over
        // (made here: playing up to such a save takes too long).
        static Play Enter(params string[] extra)
        {
            // Thirty seconds take a fresh session past the boot scene, as in the boot tests,
            // before the courier is made.
            var play = new Play();
            play.Do("wait 30");
            var courier = UnityEngine.Object.Instantiate(Scenes.CourierPrefab());
            var data = courier.GetComponent<LoadingDataCourier>().data = Scenes.BaseLevel(1);
            data.FirstDay = false;
            data.traderPassed = true;
            // Extra lines are appended after the base level's own. As the tests show, the second
            // field is the item's current form ("Sugar,Mash" gives a Mash), and for a crate the
            // last two fields are the stocked kind and count ("Tobacco,5" gives capacity 5).
            data.Craft = data.Craft.Concat(extra).ToArray();
            LoadingManager.Instance.ChangeScene("prison1");
            play.Do("wait 8");
            return play;
        }

        /// <summary>
        /// Both hands are emptied first so the right one is free to take the clock; holding it for
        /// six seconds turns day to night.
        /// </summary>
        static string Night(Play play) => play.Do("drop", "drop left", "grab Clock", "wait 6", "drop");

        /// <summary>
        /// Invariant formatting keeps a dot as the decimal separator whatever the locale.
        /// </summary>
        static string At(Vector3 p) => FormattableString.Invariant($"{p.x} {p.y} {p.z}");
        static GameObject Find(Play play, string name) => play.Session.Find(name);
        static string TypeOf(Play play, string name) => Find(play, name).GetComponent<MainCraftScript>().Type;

        [Fact]
        public void AtNightIngredientsBecomeCigarettesAndMoonshineStepByStep()
        {
            using var play = Enter("Sugar,Sugar,0.7,0.1,0.6,0,0,0,0,1,0", "Spoon,Spoon,0.85,0.1,0.6,0,0,0,0");
            var tobacco = Find(play, "Tobacco(Clone)").GetComponent<MainCraftScript>();
            var day = play.Do("grab Tobacco(Clone)", "move Paper(Clone) Tobacco(Clone)", "wait 1", "look RightHint/Parent/TextImg");
            Assert.Contains("Craft at night!", day);                               // refused by day, with the hint
            Assert.Equal("Tobacco", tobacco.Type);
            Night(play);
            var paper = Find(play, "Paper(Clone)");
            var o = play.Do("grab Tobacco(Clone)", "move Paper(Clone) Tobacco(Clone)", "wait 1");
            Assert.Equal("TobaccoPaper", tobacco.Type);
            Assert.False(paper.activeInHierarchy);                                 // the paper went into it
            // The tobacco goes from Tobacco to TobaccoPaper with the paper, then to Cigarette with
            // the lighter. Each step is a new form of the same object, whose Ressource ends as a
            // single contraband Cigarette.
            o += play.Do("move Lighter(Clone) Tobacco(Clone)", "wait 1");
            var res = tobacco.GetComponent<Ressource>();
            Assert.Equal("Cigarette", tobacco.Type);
            Assert.Equal(("Cigarette", 1, true), (res.Type, res.capacity, res.contreband));
            Assert.Contains("[analytics] Craft", o);

            var sugar = Find(play, "Sugar(Clone)").GetComponent<MainCraftScript>();
            // Turning the tap to 90 degrees starts the water stream (30 is not enough, as the
            // stream test shows), and sugar held in it becomes SugarWater during the wait.
            o += play.Do("drop", "grab TapHandle", "turn right 0 90 0", "drop", "grab Sugar(Clone)", "move Sugar(Clone) Water", "wait 1.5");
            Assert.Equal("SugarWater", sugar.Type);
            var p = sugar.transform.position;
            o += play.Do("grab Spoon(Clone) left");
            // The spoon in the left hand crosses the sugar four times, 0.1 to each side: with the
            // sugar at x 0.5 it goes to 0.4, 0.6, 0.4, 0.6, which stirs SugarWater into Mash.
            foreach (var x in new[] { -0.1f, 0.1f, -0.1f, 0.1f })
                play.Do(FormattableString.Invariant($"move left {p.x + x} {p.y} {p.z}"));
            Assert.Equal("Mash", sugar.Type);
            // Left in the still for 2.5 seconds, the mash becomes Moonshine, and so does its
            // Ressource type.
            o += play.Do("move Sugar(Clone) Still", "drop", "wait 2.5");
            Assert.Equal("Moonshine", sugar.Type);
            Assert.Equal("Moonshine", sugar.GetComponent<Ressource>().Type);
            Assert.DoesNotContain("[exception]", o);

            // Sugar held in the stream, the spoon brought to it half a second later: both its steps end in the same physics
            // step, and the spoon's, checked first, is the one made (the stream's step no longer runs on the new form).
            using var again = Enter("Sugar,Sugar,0.7,0.1,0.6,0,0,0,0,1,0", "Spoon,Spoon,0.85,0.1,0.6,0,0,0,0");
            Night(again);
            var both = again.Do("wait 0.07", "grab TapHandle", "turn right 0 90 0", "drop", "grab Spoon(Clone) left", "grab Sugar(Clone)",
                "move Sugar(Clone) Water", "wait 0.47", "move Spoon(Clone) Sugar(Clone)", "wait 1");
            Assert.Equal("SugarMix", TypeOf(again, "Sugar(Clone)"));
            Assert.DoesNotContain("[exception]", both);
        }
    
        [Fact]
        public void AFurnitureBoxIsUnpackedPlacedOnTheFloorAndPackedAgainByDay()
        {
            using var play = Enter();
            var starter = Find(play, "Plant(Clone)").GetComponent<Meuble>();
            var lamp = play.Do("click LampSwitch", "look Plant(Clone)/Lamp");
            Assert.Contains("Sprite", lamp);                                       // the lamp is on
            var box = Find(play, "PlantBox");                                      // a new game's second plant comes in its box
            // A 0.3-second shake leaves it boxed; a five-second shake unpacks it, turning off the
            // box object and leaving a Meuble that is still in box form.
            play.Do("grab PlantBox", "shake PlantBox 0.3");
            Assert.True(box.activeInHierarchy);                                    // shaken briefly, it stays a box
            play.Do("shake PlantBox 5");
            Assert.False(box.activeInHierarchy);
            // The only Meuble other than the starter is the one that came out of the box.
            var plant = UnityEngine.Object.FindObjectsOfType<Meuble>().Single(m => m != starter);
            Assert.True(plant.isBox);
            play.Do("move right " + At(plant.transform.position), "press grip", "turn right 0 0 0", "wait 0.2");                // aimed at the wall: no preview, nothing placed
            Assert.False(plant.transform.Find("Graph/GreenHL").gameObject.activeSelf);
            play.Do("press secondary", "release secondary");
            Assert.True(plant.isBox);
            play.Do("turn right 90 0 0", "wait 0.2");                            // aimed at the floor
            Assert.True(plant.transform.Find("Graph/GreenHL").gameObject.activeSelf);
            // Pressing secondary while aimed at the floor places it, and then the grip is let go;
            // it ends at floor height, with y equal to 0 to three decimals.
            play.Do("press secondary", "release secondary", "release grip");
            Assert.False(plant.isBox);
            Assert.Equal(0f, plant.transform.position.y, 3);
            // Holding secondary for 0.3 seconds over a placed piece packs it back into its box,
            // and a boxed lamp goes dark.
            play.Do("move right " + At(starter.transform.position), "press secondary", "wait 0.3", "release secondary");
            Assert.True(starter.isBox);
            Assert.DoesNotContain("Sprite", play.Do("look Plant(Clone)/Lamp"));  // a boxed lamp is off
            Night(play);
            play.Do("move right " + At(plant.transform.position), "press secondary", "wait 0.3", "release secondary");
            Assert.False(plant.isBox);                                             // not at night
            var shown = play.Do("grab Clock", "wait 6", "drop", "grab Bobby", "press secondary", "wait 5", "release secondary", "wait 3",   // saved at dawn
                "grab Stamp", "move Stamp PhysicalFile(Clone)", "move Stamp Desk", "move Stamp PhysicalFile(Clone)", "wait 6", "look");
            Assert.Contains("[scene] prison1", shown);
            // Sorted so that the check does not rest on the order FindObjectsOfType returns: one
            // placed piece and one boxed piece survive the reload.
            Assert.Equal(new[] { false, true }, UnityEngine.Object.FindObjectsOfType<Meuble>().Select(m => m.isBox).OrderBy(b => b));
            Assert.DoesNotContain("PlantBox", shown);                              // a loaded game brings no box
            Assert.DoesNotContain("[exception]", play.Output.ToString());
        }

        /// <summary>
        /// Looked up anew on each call, so after a reload it finds the new scene's crates.
        /// </summary>
        static BoxScript[] Crates() => UnityEngine.Object.FindObjectsOfType<BoxScript>();

        [Fact]
        public void ACrateStoresItsKindShowsCountAndIconAndPoursItOut()
        {
            using var play = Enter("Container,Container,0.85,0.1,0.15,0,0,0,0,,0", "Container,Container,0.15,0.1,0.15,0,0,0,0,Tobacco,5");
            // The empty crate is told apart by its capacity of 0; the other one holds five Tobacco
            // and shows MAX.
            var empty = Crates().Single(c => c.capacity == 0);
            var full = Crates().Single(c => c != empty);
            // Items are dropped at the crate's Trigger child to go in.
            var top = At(empty.transform.Find("Trigger").position);
            Assert.Equal("MAX", full.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            play.Do("grab Tobacco(Clone)", "move Tobacco(Clone) " + top);
            // After one Tobacco goes in, the crate takes Tobacco as its kind, counts 1 and shows
            // the Tobacco icon.
            Assert.Equal(("Tobacco", 1, "1"), (empty.TypeToStock, empty.capacity, empty.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            Assert.Equal("Tobacco", empty.GetComponentInChildren<UnityEngine.UI.Image>().sprite.name);
            var paper = Find(play, "Paper(Clone)");
            play.Do("grab Paper(Clone)", "move Paper(Clone) " + top, "wait 0.5");
            Assert.True(paper.activeInHierarchy);                                  // another kind is refused
            // The paper is moved away and dropped. Then the empty right hand grips at the crate's
            // top and takes one item out, which leaves the crate empty with no kind.
            play.Do("move Paper(Clone) 0 1 0", "drop", "move right " + top, "press grip", "move right 0 1.2 0");
            var tobacco = NVRPlayerHand().CurrentlyInteracting.GetComponent<Ressource>();
            Assert.Equal("Tobacco", tobacco.Type);                                 // taken out into the empty hand
            Assert.Equal(("", 0), (empty.TypeToStock, empty.capacity));
            play.Do("move right " + At(full.transform.Find("Trigger").position), "wait 0.6");
            Assert.Equal(5, full.capacity);                                        // a full crate is refused
            Assert.True(tobacco.gameObject.activeInHierarchy);
            // The full crate is gripped, turned upside down and shaken for 1.8 seconds; some
            // Tobacco falls out, but not all of it, leaving between one and three.
            play.Do("release grip", "move right 0 1.2 0", "move right " + At(full.transform.position), "press grip", "turn right 180 0 0", "shake right 1.8");
            Assert.InRange(full.capacity, 1, 3);                                   // tipped over and shaken, it pours out
            Assert.DoesNotContain("[exception]", play.Output.ToString());
        }

        static NewtonVR.NVRHand NVRPlayerHand() => NewtonVR.NVRPlayer.Instance.RightHand;

        [Fact]
        public void TapBottleAndOvenStartAndStopTheirStreams()
        {
            using var play = Enter();
            // A stream counts as on when its BoxCollider is enabled.
            Func<string, bool> on = n => Find(play, n).GetComponent<BoxCollider>().enabled;
            play.Do("grab TapHandle", "turn right 0 30 0");
            Assert.False(on("Water"));                                             // not twisted far enough
            play.Do("turn right 0 90 0");
            Assert.True(on("Water"));
            play.Do("turn right 0 0 0", "drop");
            Assert.False(on("Water"));
            // Tipping the bottle alone gives no drip; shaking it starts one, and setting it
            // upright stops it.
            play.Do("grab Bottle", "turn right 180 0 0", "wait 0.5");
            Assert.False(on("Drip"));                                              // tipped but still
            play.Do("shake Bottle 0.5");
            Assert.True(on("Drip"));
            play.Do("wait 0.3", "turn right 0 0 0", "drop");
            Assert.False(on("Drip"));
            // The oven button toggles the Heat stream, the halo and the OvenOn texture.
            var o = play.Do("click OvenButton", "look Oven");
            Assert.True(on("Heat"));
            Assert.Contains("Halo", o);
            Assert.Equal("OvenOn", Find(play, "Oven").GetComponent<MeshRenderer>().material.mainTexture.name);
            play.Do("click OvenButton");
            Assert.False(on("Heat"));
            Assert.False(Find(play, "ArcadeCounter").activeInHierarchy);            // an arcade-only piece is hidden
            Assert.DoesNotContain("[exception]", play.Output.ToString());
        }

        [Fact]
        public void TheStillTheTrashAndTheHatchHandleObjects()
        {
            using var play = Enter("Sugar,Mash,0.2,0.1,0.2,0,0,0,0,1,0");
            var mash = Find(play, "Sugar(Clone)").GetComponent<MainCraftScript>();
            // Tobacco and the mash both go into the still; after 2.5 seconds only the mash has
            // changed, and it sits at Still/Exit.
            play.Do("grab Tobacco(Clone)", "move Tobacco(Clone) Still", "drop", "grab Sugar(Clone)", "move Sugar(Clone) Still", "drop", "wait 2.5");
            Assert.Equal("Moonshine", mash.Type);                                 // the still finished the waiting step
            Assert.Equal(Find(play, "Still/Exit").transform.position, mash.transform.position);
            Assert.Equal("Tobacco", Find(play, "Tobacco(Clone)").GetComponent<MainCraftScript>().Type);   // not one of its steps
            var tobacco = Find(play, "Tobacco(Clone)");
            var lighter = Find(play, "Lighter(Clone)");
            // Both go into the trash. The lighter is lifted out after a second, and 2.5 seconds
            // later only the tobacco left inside is gone.
            play.Do("grab Tobacco(Clone)", "move Tobacco(Clone) Trash", "drop", "grab Lighter(Clone)", "move Lighter(Clone) Trash", "wait 1",
                "move Lighter(Clone) 0 1 0", "drop", "wait 2.5");
            Assert.False(tobacco.activeInHierarchy);                               // left in the trash: gone
            Assert.True(lighter.activeInHierarchy);                                // taken out in time: kept
            // Moved to z -6 and dropped, the lighter is back within 1 unit of MainSpawner after
            // 4.5 seconds.
            play.Do("grab Lighter(Clone)", "move Lighter(Clone) 0 1 -6", "drop", "wait 4.5");
            Assert.True(lighter.activeInHierarchy);
            Assert.InRange(Vector3.Distance(lighter.transform.position, Find(play, "MainSpawner").transform.position), 0f, 1f);   // back through the hatch
            Assert.DoesNotContain("[exception]", play.Output.ToString());
        }

        [Fact]
        public void TheRuleBookTurnsPagesAndCardsShowTheirValueAndSprayMoney()
        {
            using var play = Enter("Skillpoint,Skillpoint,0.2,0.5,0.5,0,0,0,0,3,0", "Money,Money,0.8,0.5,0.5,0,0,0,0,12,0");
            Assert.Contains("material: Cover (Instance), RulesLeft2", play.Do("move right RuleBook", "swipe right", "look RuleBook/Page1"));
            Assert.Contains("RulesLeft1", play.Do("swipe left", "swipe left", "look RuleBook/Page1"));   // no page before the first
            var cards = play.Do("look Skillpoint(Clone)", "look Money(Clone)");
            Assert.Contains("Value: \"3\"", cards);
            // The money card shows its 12 twice, with spacing between.
            Assert.Contains("Value: \"12       12\"", cards);
            Func<int> coins = () => UnityEngine.Object.FindObjectsOfType<MoneyParticule>().Length;
            play.Do("move Tobacco(Clone) Skillpoint(Clone)", "wait 0.2", "move Tobacco(Clone) 0 1 0");
            Assert.Equal(0, coins());                                              // only a hand sprays money
            // Touching the skillpoint card with the hand gives one coin, and hovering over the
            // money card gives another, along with its MONEY_MAKER output.
            play.Do("move right Skillpoint(Clone)", "move right 0 1 0");
            Assert.Equal(1, coins());
            Assert.Contains("MONEY_MAKER", play.Do("move right Money(Clone)"));
            Assert.Equal(2, coins());
            Assert.DoesNotContain("[exception]", play.Output.ToString());
        }

        // The save loaded from the menu's desk (PhysicalSaveLoader → PreloadingManager.LoadFile → MenuManager.LoadSave).
        [Fact]
        public void ACrateAndAHalfMadeItemAreFoundAgainAfterAReload()
        {
            using var play = Enter("Container,Container,0.85,0.1,0.15,0,0,0,0,Tobacco,3", "Sugar,Mash,0.2,0.1,0.2,0,0,0,0,1,0");
            // Holding secondary on Bobby for five seconds goes back to the menu and saves on the
            // way.
            play.Do("grab Bobby", "press secondary", "wait 5", "release secondary", "wait 3");   // back to the menu by shaking Bobby
            play.Do("grab Stamp", "move Stamp PhysicalFile(Clone)", "wait 15");                    // the save's folder stamped
            // Single also asserts that exactly one crate came back.
            Assert.Equal(("Tobacco", 3), (Crates().Single().TypeToStock, Crates().Single().capacity));
            Assert.Contains("Count: \"3\"", play.Do("look Container(Clone)"));
            // The half-made Mash keeps its form after the reload instead of starting over.
            Assert.Equal("Mash", Find(play, "Sugar(Clone)").GetComponent<MainCraftScript>().Type);
            Assert.DoesNotContain("[exception]", play.Output.ToString());
        }
    }
}
