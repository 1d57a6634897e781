/*
 * Sets up the tutorial room around the scene's TutorialManager. It moves the room to the game's
 * tutorial height and fills the lesson database. It adds the slate labels and animation events to
 * the screen's animator. It wires the Reset, Skip and physical Next buttons and registers a
 * gift-box prefab in the object bank. Lessons, animation keys and event methods are matched by
 * string: the Tutorials entries name lessons, and each lesson's triggers name animation keys given
 * events here. The Halo and TutorialLoader prefabs are also stored in ctx.Prefabs, so later
 * lookups under those keys get these objects.
 */
using System.Collections.Generic;
using NewtonVR;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The tutorial room 40 m above the cell (TutorialManager): TutorialBank's lessons, the projector screen's slates and
    // their animation events, the halo, the Reset/Skip/Next buttons, and the gift box (TutorialLoader) a cell can hold.
    public static partial class Scenes
    {
        static partial void PrisonTutorial(PrisonContext ctx)
        {
            var tm = Object.FindObjectOfType<TutorialManager>();
            var room = tm.transform;
            room.position = new Vector3(0, ctx.Game.TutorialHeight, 1.5f);   // in front of the lifted player's eyes
            tm.offset = 0.2f;
            // Each entry is a comma-separated list of lesson names matching the Name fields in the
            // database below; entry 1 lists CigaretteIntro and Moonshine.
            tm.Tutorials = new[] { "", "CigaretteIntro,Moonshine", "Moonshine", "Cigarette", "Moonshine" };   // [0]: gifts and replays
            // Assigning through the indexer replaces any Halo entry already stored in ctx.Prefabs,
            // so tm and later lookups share this one prefab.
            tm.halo = ctx.Prefabs["Halo"] = Prefab("Halo");
            tm.halo.AddComponent<Klak.Motion.BrownianMotion>();
            tm.halo.AddComponent<ParticleSystem>();
            tm.halo.AddComponent<HaloScript>().ID = "Halo";

            // p is a delegate to ctx.Prefab that shortens the resource lists; a missing name fails
            // when the database is built.
            var p = ctx.Prefab;
            // The intro lesson gets a 6.5 intro duration, which is also the time of the last Intro
            // event; the others get 2, the time of their Step0's last event.
            tm.GetComponent<TutorialBank>().TutorialDatabase = new[]
            {
                Lesson("CigaretteIntro", new[] { "TobaccoPaper", "Cigarette" }, new[] { p("Tobacco"), p("Paper"), p("Lighter") }, 6.5f, "Intro", "CigaretteStep2", "CigaretteStep3"),
                Lesson("Cigarette", new[] { "TobaccoPaper", "Cigarette" }, new[] { p("Tobacco"), p("Paper"), p("Lighter") }, 2f, "CigaretteStep0", "CigaretteStep2", "CigaretteStep3"),
                Lesson("Moonshine", new[] { "SugarMix", "Moonshine" }, new[] { p("Sugar"), p("Spoon") }, 2f, "MoonshineStep0", "MoonshineStep2", "MoonshineStep3"),
            };

            // The screen: the animator (child 0) with the text manager, then the slates Steps, Title, MainTitle, PSA, End.
            var screen = room.Find("TutorialScreen");
            // The animator must be child 0 of TutorialScreen; GetChild throws if the screen has no
            // children.
            var anim = screen.GetChild(0).GetComponent<Animator>();
            var texts = anim.gameObject.AddComponent<TutoTextManager>();
            // Intro starts at text ID 20 with two intro lines and no steps; Cigarette and
            // Moonshine start at 30 and 40 with one intro line and four steps each.
            texts.tutorialStrings = new[] { Texts("Intro", 20, 2, 0), Texts("Cigarette", 30, 1, 4), Texts("Moonshine", 40, 1, 4) };
            // Each tuple gives a slate and its label count; MainTitle, for example, gets Text0 and
            // Text1.
            foreach (var (slate, lines) in new[] { ("Steps", 1), ("Title", 1), ("MainTitle", 2), ("PSA", 3), ("End", 2) })
            {
                var s = Obj(slate, screen);
                for (int i = 0; i < lines; i++) Label("Text" + i, s.transform);
            }
            // Events are added in list order; the pairs at 3 and at 4.5 share a time, each pair
            // keeping the order written here.
            Events(anim, "Intro", (0, "ActivatePSA"), (1.5f, "ActivateGeneralIntro"), (3, "ManualIncrement"), (3, "ActivateCurrentContent"),
                (4.5f, "SetTutorialInMemory"), (4.5f, "ActivateCurrentTitle"), (5.5f, "ActivateCurrentContent"), (6.5f, "ActivateAndIncrementContent"));
            // Both lessons get the same four keys by suffix, for example CigaretteStep0 through
            // CigaretteStep3.
            foreach (var n in new[] { "Cigarette", "Moonshine" })
            {
                Events(anim, n + "Step0", (0, "ActivateCurrentTitle"), (1, "ActivateCurrentContent"), (2, "ActivateAndIncrementContent"));
                Events(anim, n + "Step1", (0.5f, "ActivateCurrentContent"), (2, "ActivateAndIncrementContent"));
                Events(anim, n + "Step2", (0, "ActivateCurrentContent"));
                Events(anim, n + "Step3", (0, "ActivateCurrentContent"));
            }
            Events(anim, "blackRoll", (0, "ActivateEnd"));

            // Buttons are added at runtime, so their listeners are set here rather than on the
            // prefab.
            room.Find("ButtonReset").gameObject.AddComponent<Button>().onClick.AddListener(tm.resetTutorial);
            room.Find("ButtonSkip").gameObject.AddComponent<Button>().onClick.AddListener(tm.SkipTutorial);

            // The physical Next button: shown when a lesson starts, pushed by a hand going in and out of it.
            var next = Obj("TutorialButton", new Vector3(0.5f, 1.1f, -0.6f), room);
            var box = next.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 0.15f;
            Obj("Highlight", next.transform);
            var push = Obj("Button", next.transform);
            push.AddComponent<Animator>();
            var face = Obj("Box008", push.transform);
            Label("Text", Obj("NextButton", face.transform).transform, "Next");
            Label("Text", Obj("ExitButton", face.transform).transform, "Exit");
            next.AddComponent<TutorialButton>();
            // Every OnTutorialChange reactivates the captured Next button object.
            tm.OnTutorialChange.AddListener(() => next.SetActive(true));

            // The gift box: hold it by day with the secondary button pressed until it opens on its item's lesson.
            var gift = Prefab("TutorialLoader");
            // This body is not kinematic and is handed to the NVRInteractableItem below as the one
            // it moves.
            var body = gift.AddComponent<Rigidbody>();
            gift.AddComponent<BoxCollider>().size = Vector3.one * 0.15f;
            var loader = gift.AddComponent<TutorialLoader>();
            loader.ID = loader.Type = "TutorialLoader";
            loader.timeToShake = 2f;
            loader.Particle = ctx.Prefab("TierParticle");
            gift.AddComponent<NVRInteractableItem>().Rigidbody = body;
            Obj("Sprite", gift.transform).AddComponent<Image>();
            ctx.Prefabs["TutorialLoader"] = gift;
            // A new list copies the existing bank and appends the loader entry; ToArray then
            // replaces ressourceBank with a new array, leaving the old one unchanged.
            var bank = new List<IconAndObject>(ctx.Objects.ressourceBank) { new IconAndObject { Name = "TutorialLoader", Object = gift, Icon = new Sprite { name = "Gift" } } };
            ctx.Objects.ressourceBank = bank.ToArray();
        }

        /// <summary>
        /// videos holds the name with every Intro removed: CigaretteIntro becomes Cigarette, while
        /// Cigarette and Moonshine stay as they are.
        /// </summary>
        static Tutorial Lesson(string name, string[] steps, GameObject[] resources, float intro, params string[] triggers) => new Tutorial
        {
            Name = name, Steps = steps, Resources = resources, Triggers = triggers, IntroDuration = intro,
            videos = new[] { name.Replace("Intro", "") },
        };

        static TutorialTextInfos Texts(string name, int firstID, int introLines, int steps) =>
            new TutorialTextInfos { name = name, firstID = firstID, introLines = introLines, steps = steps };

        /// <summary>
        /// Each (delay, method) pair is added under the same key in the order given.
        /// </summary>
        static void Events(Animator anim, string key, params (float delay, string method)[] events)
        {
            foreach (var e in events) anim.AddEvent(key, e.delay, e.method);
        }
    }
}
