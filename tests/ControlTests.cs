using Host;
using NewtonVR;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Hints by the hand, the wall blink, the generic VR controls (issue 12).
    public class ControlTests
    {
        static Play Prison(bool comfortChanged = false)
        {
            var play = new Play();
            play.Do("wait 30");
            GuidanceManager.Instance.confortChanged = comfortChanged;
            Scenes.EnterPrison(1);
            play.Do("wait 13");
            return play;
        }

        static Hint RightHint => HintManager.One.RightHint;

        [Fact]
        public void HoveringTheClockShowsItsHintByTheHandAndLeavingHidesIt()
        {
            using var play = Prison();
            Assert.Contains("the clock to skip to the night", play.Do("move right Clock", "wait 1", "look RightHint/Parent/TextImg"));
            Assert.True(RightHint.active);
            Assert.Contains("scale: 0\n", play.Do("move right 0 1 0", "wait 1", "look RightHint/Parent").Replace("\r", ""));
            Assert.False(RightHint.active);
        }

        [Fact]
        public void FurnitureHintsOnlyByDayAndTabletTagsNameTheirItem()
        {
            using var play = Prison();
            Assert.Contains("to move this furniture", play.Do("move right Plant(Clone)", "wait 0.5", "look RightHint/Parent/TextImg"));
            play.Do("move right 0 1 0", "wait 1");
            Assert.Contains("Tobacco", play.Do("point ObjectTag(Clone) left", "look LeftHint/Parent/TextSolo"));
            Assert.True(HintManager.One.LeftHint.active);
            play.Do("point Tablet left");
            Assert.False(HintManager.One.LeftHint.active);
            GameSystemScript.Instance.nightTime = true;
            play.Do("move right Plant(Clone)", "wait 0.5");
            Assert.False(RightHint.active);
        }

        [Fact]
        public void TheHeadInAWallBlanksTheViewOnceUntilItComesOut()
        {
            using var play = Prison();
            string inWall = play.Do("move Head 1.6 1.7 0", "wait 1");
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(inWall, "WallBlink -> 0"));
            Assert.Contains("[fade] WallBlink -> 1", play.Do("move Head 0 1.7 0", "wait 0.2"));
            Assert.DoesNotContain("WallBlink", play.Do("move Head 0 1.7 -1.6", "wait 0.2"));   // the bars side
        }

        [Fact]
        public void BobbysHintShowsWhileHeldAndShrinksWhenLetGo()
        {
            using var play = Prison();
            Assert.Contains("scale: 0", play.Do("look BobbyHint/Bubble"));
            Assert.DoesNotContain("scale", play.Do("grab Bobby", "wait 1", "look BobbyHint/Bubble"));
            Assert.Contains("scale: 0", play.Do("drop", "wait 1", "look BobbyHint/Bubble"));
        }

        [Fact]
        public void TheComfortTipShowsAfterAComfortChangeUntilAGrip()
        {
            using (var unchanged = Prison()) Assert.False(unchanged.Session.Find("ComfortTip").activeSelf);
            using var play = Prison(true);
            Assert.True(play.Session.Find("ComfortTip").activeSelf);
            play.Do("move right 0 1 0.5", "press grip", "wait 0.1");
            Assert.False(play.Session.Find("ComfortTip").activeSelf);
            Assert.False(GuidanceManager.Instance.confortChanged);
        }

        // A push button (as the oven's or the shredder's) and a lever (as the arcade's restock lever), built in the cell.
        public sealed class Hinge : MonoBehaviour
        {
            public NVRInteractableItem handle;
            void LateUpdate()
            {
                var tip = transform.parent.InverseTransformPoint(handle.transform.position);
                if (handle.IsAttached) transform.localEulerAngles = new Vector3(Mathf.Atan2(tip.z, tip.y) * Mathf.Rad2Deg, 0, 0);
            }
        }

        [Fact]
        public void APhysicalButtonFiresOncePerPressAndALeverOncePerPullUntilPushedBack()
        {
            using var play = Prison();
            int presses = 0, pulls = 0;
            var button = Scenes.Obj("Button", new Vector3(-1, 1, -1));
            var part = Scenes.Obj("Push", button.transform);
            part.AddComponent<Rigidbody>().useGravity = false;
            part.AddComponent<BoxCollider>().size = Vector3.one * 0.05f;
            var press = button.AddComponent<PhysicalButton>();
            press.MaxDistance = 0.02f;
            press.DistanceToPress = 0.015f;
            press.OnPress.AddListener(() => presses++);
            var lever = Scenes.Obj("Lever", new Vector3(1, 1, -1));
            lever.AddComponent<PhysicalLever>().OnActivation.AddListener(() => pulls++);
            var handle = Scenes.Obj("Handle", new Vector3(0, 0.3f, 0), lever.transform);
            handle.AddComponent<SphereCollider>().radius = 0.04f;
            var body = handle.AddComponent<Rigidbody>();
            body.isKinematic = true;
            handle.AddComponent<NVRInteractableItem>().Rigidbody = body;
            Scenes.Obj("Axe", lever.transform).AddComponent<Hinge>().handle = handle.GetComponent<NVRInteractableItem>();
            play.Do("wait 0.1", "grab Button", "wait 0.5");
            Assert.Equal(1, presses);
            play.Do("grab Button", "wait 0.5");
            Assert.Equal(2, presses);

            play.Do("grab Handle left", "move Handle 1 1.2 -0.8", "wait 0.2", "move Handle 1 1.25 -0.75", "wait 0.2");
            Assert.Equal(1, pulls);
            Assert.Equal("Play_SFX_Lever_Pull", AkSoundEngine.LastEvent);
            play.Do("move Handle 1 1.25 -1", "wait 0.2", "move Handle 1 1.2 -0.8", "wait 0.2");
            Assert.Equal(1, pulls);                                    // upright again is not far enough back
            play.Do("move Handle 1 1.2 -1.2", "wait 0.2", "move Handle 1 1.2 -0.8", "wait 0.2");
            Assert.Equal(2, pulls);
        }
    }
}
