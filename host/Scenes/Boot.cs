/*
 * Builds the boot scene, the first-run comfort-choice scene, and helpers the other scene builders
 * share: the VR rig, UI buttons and the per-language text tables. Rig makes the player object, its
 * tracking space, a head camera and two hands, then hands the finished NVRPlayer to PlayerExtras.
 * BuildBoot creates its managers as plain root objects, in the order the next lines give. It fills
 * the text manager with one table and one size entry per Languages value, and sets the logo
 * timings. The platform choice waits for the scene-loaded event, so every object built here exists
 * before ChoosePlatform runs.
 */
using System;
using System.IO;
using Jalvafen;
using NewtonVR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // The VR player's rig: the object tagged Player, its tracking space (which the calibration offset moves), and in
        // that space the head camera tagged MainCamera and two hands, where the device puts them.
        public static NVRPlayer Rig(Vector3 position)
        {
            // The root goes at the given world position with no parent; everything else in the rig
            // hangs below it, so moving this object moves the whole rig.
            var player = Obj("Player", position, null, "Player");
            var nvr = player.AddComponent<NVRPlayer>();
            player.AddComponent<NVRCalibrator>();
            player.AddComponent<LIV.SDK.Unity.LIV>();
            // The tracking space stays at local zero under the player, so the head and hand
            // positions below are measured from the player's origin until the device moves them.
            var space = Obj("TrackingSpace", player.transform);
            // The head starts 1.7 m above the tracking space's origin.
            var head = Obj("Head", new Vector3(0, 1.7f, 0), space.transform, "MainCamera");
            head.AddComponent<Camera>();
            head.AddComponent<Kino.Contour>();
            head.AddComponent<Kino.Fog>();
            // Head and both hands must be assigned before PlayerExtras, which reads player.Head
            // and iterates player.Hands.
            nvr.Head = head.transform;
            nvr.LeftHand = Hand(space.transform, "LeftHand", true);
            nvr.RightHand = Hand(space.transform, "RightHand", false);
            // Hands lists the left hand first, so loops over it, such as the controller models in
            // PlayerExtras, visit left before right.
            nvr.Hands = new[] { nvr.LeftHand, nvr.RightHand };
            PlayerExtras(nvr);
            return nvr;
        }

        static NVRHand Hand(Transform player, string name, bool left)
        {
            // Hands start 0.25 m either side of centre, the left one at negative x, 1.2 m up and
            // 0.3 m forward.
            var go = Obj(name, new Vector3(left ? -0.25f : 0.25f, 1.2f, 0.3f), player, "Hand");
            go.layer = LayerMask.NameToLayer("Hand");
            go.AddComponent<SphereCollider>().radius = 0.05f;
            // The body is kinematic, so the hand's sphere moves only with its transform and is
            // never pushed by physics.
            go.AddComponent<Rigidbody>().isKinematic = true;
            var hand = go.AddComponent<NVRHand>();
            hand.IsLeft = left;
            return hand;
        }

        static TextAsset[] LanguageTables()
        {
            // Enum.GetNames returns the names ordered by their underlying values, so
            // LanguageTabs[i] lines up with the i-th Languages value. A missing
            // data/lang/<Name>.txt makes File.ReadAllText throw while building.
            var names = Enum.GetNames(typeof(Languages));
            var tabs = new TextAsset[names.Length];
            for (int i = 0; i < names.Length; i++) tabs[i] = Data("lang/" + names[i] + ".txt");
            return tabs;
        }

        public static Button UIButton(string name, Transform parent, UnityEngine.Events.UnityAction action, string text = null)
        {
            var go = Obj(name, parent);
            var b = go.AddComponent<Button>();
            b.onClick.AddListener(action);
            // The child label is named "Text" and is made only when text is given, so a null text
            // gives a button with no label object.
            if (text != null) Label("Text", go.transform, text);
            return b;
        }

        // Build index 0: platform choice, settings, texts, logos, then the first menu.
        static void BuildBoot()
        {
            Rig(Vector3.zero);
            var platform = Obj("_PlatformManager").AddComponent<PlatformInitializer>();
            Obj("LoadingManager").AddComponent<LoadingManager>();
            var pool = Obj("Pool");
            pool.AddComponent<Pool>();
            pool.AddComponent<PoolingManager>();
            Obj("TaMereManager").AddComponent<TaMereManager>();   // moves the old files before GuidanceManager reads them
            Obj("GuidanceManager").AddComponent<GuidanceManager>();
            var texts = Obj("GameTextManager").AddComponent<GameTextManager>();
            // LanguageSizes gets one fresh default entry per table, so the two arrays always have
            // the same length.
            texts.LanguageTabs = LanguageTables();
            texts.LanguageSizes = new LanguageSize[texts.LanguageTabs.Length];
            for (int i = 0; i < texts.LanguageSizes.Length; i++) texts.LanguageSizes[i] = new LanguageSize();
            Obj("MenuMusic").AddComponent<MenuMusicPlayer>();
            Obj("PauseManager").AddComponent<PauseManager>();

            // The logo holder sits 2 m ahead at the head's starting height of 1.7 m.
            var logos = Obj("Logos", new Vector3(0, 1.7f, 2)).AddComponent<LogoManager>();
            // The studio logo comes first and the publisher logo second; Logo makes both start
            // fully transparent.
            logos.sprites = new[] { Logo("Logo studio", logos.transform), Logo("Logo publisher", logos.transform) };
            logos.Delay = 1f;
            logos.animationDuration = 3f;
            logos.FadeDelay = 1f;

            var warning = Obj("EntitlementWarning");
            warning.AddComponent<OculusEntitlementWarning>();
            Label("Message", warning.transform, "Unable to verify your licence. The game will close.");

            // The scene's start event calls the platform choice once every object is awake.
            Action<Scene, LoadSceneMode> started = null;
            // The handler removes itself before calling ChoosePlatform, so the platform choice
            // runs once, on the first scene load after this build, and not again on later loads.
            started = (s, m) => { SceneManager.sceneLoaded -= started; platform.ChoosePlatform(); };
            SceneManager.sceneLoaded += started;
        }

        static SpriteRenderer Logo(string name, Transform parent)
        {
            var sprite = Obj(name, parent).AddComponent<SpriteRenderer>();
            // White with zero alpha: the sprite starts invisible, and only its alpha needs
            // changing to show it.
            sprite.color = new Color(1, 1, 1, 0);
            return sprite;
        }

        // First run: the comfort level (standing or seated), then calibration or the menus.
        static void BuildStandingChoice()
        {
            Rig(Vector3.zero);
            Obj("FogManager").AddComponent<FogManager>();
            var panel = Obj("StandingChoice", new Vector3(0, 1.5f, 1));
            var ui = panel.AddComponent<StandingChoiceUI>();
            ui.AccessibilityLabel = Label("Label", panel.transform);
            // Previous and Next step the comfort level by -1 and +1 through StandingChoiceUI;
            // Apply commits the choice.
            UIButton("Previous", panel.transform, () => ui.ChangeStanding(-1), "<");
            UIButton("Next", panel.transform, () => ui.ChangeStanding(1), ">");
            UIButton("Apply", panel.transform, ui.Apply, "Apply");
        }
    }
}
