/*
 * Builds the main menu. Menu creates the managers shared with the first menu and fills
 * MenuManager's six new-game entries and its courier prefab. BuildMainMenu adds the saves desk: a
 * PreloadingManager with the folder prefab from SaveFile, the job tables and the score-goal table,
 * which MainMenuSaves then completes. It also adds the arcade sub-banks and a table of trigger
 * pads, whose LoadWithPion events call MenuManager's load methods. Prison and sandbox pads carry a
 * pair of unlock objects, one shown when unlocked and one when locked. Last comes the menu Bobby
 * on his stand.
 */
using System;
using Jalvafen;
using NewtonVR;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    public static partial class Scenes
    {
        // The menu's MenuManager with what its inspector holds: the new-game couriers' data (BaseLevel[0] a random
        // prison, 1..4 the prisons, 5 the arcade base: AdaptativeArcadeCarier adds its furniture after two) and the courier prefab.
        static MenuManager Menu()
        {
            Obj("JailWallManager").AddComponent<JailWallManager>();
            Obj("FogManager").AddComponent<FogManager>();
            var menu = Obj("MenuManager").AddComponent<MenuManager>();
            // CourierPrefab caches its result, so the menu and every prison's
            // GameSystemScript.loadingData use one and the same prefab.
            menu.LoadingDataPrefab = CourierPrefab();
            menu.StaticShaderValues = new BaseShaderValue { Saturation = 1f, background = Color.black };
            menu.BaseLevel = new DataToLoad[6];
            // BaseLevel builds a new DataToLoad on every call, so the edits below change only this
            // menu's entries. Slot i gets PrisonID i.ToString(): slot 0 has "0" and slot 5 has
            // "5".
            for (int i = 0; i < 6; i++) menu.BaseLevel[i] = BaseLevel(i);
            menu.BaseLevel[1].GameMode = "New,1,Tutorial,1";    // the first prison starts with its tutorial (TutorialManager.Tutorials[1])
            menu.BaseLevel[5].GameMode = "Arcade,0,skipTutorial,0";
            // Arrays have a fixed length, so the arcade entry gets a new two-entry array: the
            // default placed plant kept from BaseLevel, then the added plant entry.
            menu.BaseLevel[5].Meubles = new[] { menu.BaseLevel[5].Meubles[0], "Plant,Meuble,0.85,0,0.9,0,0,0,2,7" };
            return menu;
        }

        static GameObject Pad(string name, Vector3 pos, UnityAction action)
        {
            // The pad has no parent here; the callers reparent it under the table with
            // worldPositionStays false, so pos ends up local to the table.
            var pad = Obj(name, pos);
            var box = pad.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A flat 0.2 × 0.1 × 0.2 m trigger box for the pawn to be set down in.
            box.size = new Vector3(0.2f, 0.1f, 0.2f);
            pad.AddComponent<LoadWithPion>().action.AddListener(action);
            return pad;
        }

        static void Unlock(string name, Transform parent, int id, CompareTo to, bool shownWhenUnlocked, string text)
        {
            var go = Obj(name, parent);
            var u = go.AddComponent<LoadUnlockProgression>();
            // The same ID and comparison go on both objects of a pair, and isActive picks which of
            // the two shows.
            u.ID = id; u.compareIDTo = to; u.isActive = shownWhenUnlocked;
            Label("Text", go.transform, text);
        }

        // A saved game's folder on the desk: its labels, prison picture and tier stars.
        static GameObject SaveFile()
        {
            var file = Prefab("PhysicalFile");
            var p = file.AddComponent<PhysicalSaveLoader>();
            p.dateTimeData = Label("Date", file.transform); p.convictNameData = Label("Name", file.transform);
            p.daysPassedData = Label("Days", file.transform); p.cashData = Label("Cash", file.transform);
            p.GameType = Label("Mode", file.transform);
            p.PrisonImage = Obj("Picture", file.transform).AddComponent<UnityEngine.UI.Image>();
            // Four blank sprites, one for each of the prisons prison1 to prison4.
            p.prisonSprites = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            p.superTierTracker = Label("SuperTier", Obj("Super", file.transform).transform);
            var tiers = Obj("Tiers", file.transform);
            // Six tier trackers under "Tiers", each given a "Filled" image child before the next
            // is made.
            p.tierTrackers = new TierTrackerWrapper[6];
            for (int i = 0; i < 6; i++)
            {
                p.tierTrackers[i] = Obj("Tier" + i, tiers.transform).AddComponent<TierTrackerWrapper>();
                p.tierTrackers[i].filled = Obj("Filled", p.tierTrackers[i].transform).AddComponent<UnityEngine.UI.Image>();
            }
            return file;
        }

        static partial void BuildMainMenu(ref bool built)
        {
            built = true;
            Rig(Vector3.zero);
            var menu = Menu();
            var saves = Obj("PreloadingManager").AddComponent<PreloadingManager>();
            saves.basicDesk = Obj("Desk", new Vector3(-1, 0, 1));
            saves.physicalFilePrefab = SaveFile();
            // The JobReader sits on the PreloadingManager's object and reads data/tables/Jobs0.txt
            // to Jobs4.txt; OldRawTab is given the same array, not a copy.
            var jobs = saves.gameObject.AddComponent<JobReader>();
            jobs.RawTab = new TextAsset[5];
            for (int i = 0; i < 5; i++) jobs.RawTab[i] = Data("tables/Jobs" + i + ".txt");
            jobs.OldRawTab = jobs.RawTab;
            saves.GlobalScoreGoal = Data("tables/GlobalScoreGoal.txt");
            // MainMenuSaves reads basicDesk and physicalFilePrefab, so both must be set before
            // this call.
            MainMenuSaves(saves);
            var arcade = Obj("AdaptativeArcadeCarier").AddComponent<AdaptativeArcadeCarier>();
            arcade.subBanks = new[]
            {
                new ArcadeSubBank { Name = "Cigarette", Tool = new ToolNeeded(), SubBank = new GameObject[0] },
                new ArcadeSubBank { Name = "Alcohol", Tool = new ToolNeeded { tap = true, bowl = true }, SubBank = new GameObject[0] },
                new ArcadeSubBank { Name = "Cake", Tool = new ToolNeeded { oven = true, bowl = true }, SubBank = new GameObject[0] },
                new ArcadeSubBank { Name = "Knife", Tool = new ToolNeeded { hammer = true }, SubBank = new GameObject[0] },
            };
            MenuArcade(arcade);

            // The pads: the menu Bobby (tagged Pion) held on one for a second starts its mode.
            var table = Obj("Table", new Vector3(0, 1, 0.5f));
            for (int i = 1; i <= 4; i++)
            {
                // A for loop's variable is shared by all its iterations, so a lambda capturing i
                // would see 5 once the loop ends. The per-iteration copy makes pad 2 call
                // LoadLevel(2).
                int id = i;
                // Pads sit 0.3 m apart along x: prison 1 at -0.45, 2 at -0.15, 3 at 0.15 and 4 at
                // 0.45.
                var pad = Pad("Prison" + i, new Vector3(-0.45f + 0.3f * (i - 1), 0, 0), () => menu.LoadLevel(id));
                pad.transform.SetParent(table.transform, false);
                Unlock("Unlocked", pad.transform, i, CompareTo.Tiers, true, "Prison " + i);
                Unlock("Locked", pad.transform, i, CompareTo.Tiers, false, "Locked");
                var medal = Obj("Medal", pad.transform).AddComponent<MedalManager>();
                medal.prisonName = "prison" + i;
                // Three materials named Bronze, Silver and Gold, in that order, per medal.
                medal.medalMats = new[] { new Material { name = "Bronze" }, new Material { name = "Silver" }, new Material { name = "Gold" } };
                Obj("Model", medal.transform).AddComponent<MeshRenderer>();
            }
            var arcadePad = Pad("Arcade", new Vector3(0.5f, 0, 0.3f), menu.LoadArcade);
            arcadePad.transform.SetParent(table.transform, false);
            var cabinet = Obj("Cabinet", arcadePad.transform).AddComponent<LoadUnlockProgression>();
            // The cabinet shows once tutorial ID 1 is done; its scoreText label is the cabinet's
            // own child.
            cabinet.isArcadeBorne = true; cabinet.ID = 1; cabinet.compareIDTo = CompareTo.TutorialDone; cabinet.isActive = true;
            cabinet.scoreText = Label("Score", cabinet.transform);
            Obj("ArcadeLock", arcadePad.transform).AddComponent<ArcadeLock>();
            var sandboxPad = Pad("Sandbox", new Vector3(-0.5f, 0, 0.3f), menu.LoadSandbox);
            sandboxPad.transform.SetParent(table.transform, false);
            // The sandbox pad unlocks on ID 3 compared with tiers, the same test as the prison 3
            // pad.
            Unlock("Unlocked", sandboxPad.transform, 3, CompareTo.Tiers, true, "Sandbox");
            Unlock("Locked", sandboxPad.transform, 3, CompareTo.Tiers, false, "Locked");
            var best = Obj("SandboxHighScore", sandboxPad.transform).AddComponent<SandboxHighScore>();
            best.Label = Label("Label", best.transform);
            best.Score = Label("Score", best.transform);
            var tutorialPad = Pad("Tutorials", new Vector3(-0.2f, 0, 0.3f), menu.loadTutorial);
            tutorialPad.transform.SetParent(table.transform, false);
            Unlock("Shelf", tutorialPad.transform, 1, CompareTo.TutorialDone, true, "Tutorials");
            // The options pad gets no unlock objects.
            Pad("Options", new Vector3(0.2f, 0, 0.3f), menu.loadOption).transform.SetParent(table.transform, false);

            // The menu Bobby on his stand.
            var stand = Obj("BobbyStand", new Vector3(0, 1.05f, 0.2f));
            var bobby = PionBobby(stand.transform);
            var anim = bobby.AddComponent<BobbyAnimationManagement>();
            // respawnDistance 0.1 is set on the menu Bobby only; the first menu's Bobby has no
            // BobbyAnimationManagement.
            anim.respawnDistance = 0.1f;
            Obj("Model", bobby.transform).AddComponent<Animator>().DeclareParameters("Idle", "Talk", "Fear", "Happy");
        }

        // The menu's Bobby: the pawn tagged "Pion" that the player holds and shakes.
        static GameObject PionBobby(Transform stand)
        {
            // Bobby sits at the stand's origin and carries the "Pion" tag that the pad triggers
            // look for.
            var bobby = Obj("Bobby", stand, "Pion");
            bobby.AddComponent<SphereCollider>().radius = 0.05f;
            bobby.AddComponent<Rigidbody>();
            bobby.AddComponent<NVRInteractableItem>();
            return bobby;
        }
    }
}
