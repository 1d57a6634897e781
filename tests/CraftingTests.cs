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
        // Prison 1 entered from a save as the menu's courier brings it: the starting cell plus the lines given, the first day over.
        static Play Enter(params string[] extra)
        {
            var play = new Play();
            play.Do("wait 30");
            var courier = UnityEngine.Object.Instantiate(Scenes.CourierPrefab());
            var data = courier.GetComponent<LoadingDataCourier>().data = Scenes.BaseLevel(1);
            data.FirstDay = false;
            data.traderPassed = true;
            data.Craft = data.Craft.Concat(new[] { "Sugar,Sugar,0.7,0.1,0.6,0,0,0,0,1,0", "Spoon,Spoon,0.85,0.1,0.6,0,0,0,0", "Container,Container,0.85,0.1,0.15,0,0,0,0,,0" }).Concat(extra).ToArray();
            LoadingManager.Instance.ChangeScene("prison1");
            play.Do("wait 8");
            return play;
        }

        static string Night(Play play) => play.Do("drop", "drop left", "grab Clock", "wait 6", "drop");

        static GameObject Find(Play play, string name) => play.Session.Find(name);
        static string TypeOf(Play play, string name) => Find(play, name).GetComponent<MainCraftScript>().Type;

        [Fact]
        public void AtNightIngredientsBecomeCigarettesAndMoonshineStepByStep()
        {
            using var play = Enter();
            var paper = Find(play, "Paper(Clone)").GetComponent<MainCraftScript>();
            var day = play.Do("grab Paper(Clone)", "move Tobacco(Clone) Paper(Clone)", "wait 1", "look RightHint/Parent/TextImg");
            Assert.Contains("Craft at night!", day);                               // refused by day, with the hint
            Assert.Equal("Paper", paper.Type);
            Night(play);
            var o = play.Do("grab Paper(Clone)", "move Tobacco(Clone) Paper(Clone)", "wait 1");
            Assert.Equal("Roll", paper.Type);
            play.Do("move left Paper(Clone)", "swipe right", "swipe right", "move left 0 1 0");
            Assert.Equal("UnlitCigarette", paper.Type);
            o += play.Do("move Lighter(Clone) Paper(Clone)", "wait 1");
            var res = paper.GetComponent<Ressource>();
            Assert.Equal("Cigarette", paper.Type);
            Assert.Equal(("Cigarette", 1, true), (res.Type, res.capacity, res.contreband));
            Assert.Contains("[analytics] Craft", o);

            var sugar = Find(play, "Sugar(Clone)").GetComponent<MainCraftScript>();
            o += play.Do("drop", "grab TapHandle", "turn right 0 90 0", "drop", "grab Sugar(Clone)", "move Sugar(Clone) Water", "wait 1.5");
            Assert.Equal("SugarWater", sugar.Type);
            var p = sugar.transform.position;
            o += play.Do("grab Spoon(Clone) left");
            foreach (var x in new[] { -0.1f, 0.1f, -0.1f, 0.1f })
                play.Do(FormattableString.Invariant($"move left {p.x + x} {p.y} {p.z}"));
            Assert.Equal("Mash", sugar.Type);
            o += play.Do("move Sugar(Clone) Still", "drop", "wait 2.5");
            Assert.Equal("Moonshine", sugar.Type);
            Assert.Equal("Moonshine", sugar.GetComponent<Ressource>().Type);
            Assert.DoesNotContain("[exception]", o);
        }
    }
}
