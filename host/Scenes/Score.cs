/*
 * Builds the end-of-prison and end-of-game scenes. PrisonEnd fits out the big hammer and the cell
 * door. BuildPrisonScore and BuildSandboxScore both start from ScoreTablet, which builds the
 * shared tablet, medal and stat rows; each then adds its own Continue handling. BuildEndGame sets
 * up the credits slides. Each Build method sets built to true once its objects exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // The way out of a prison: the big hammer (the last job's reward) and the cell door it breaks; the score goals.
        static partial void PrisonEnd(PrisonContext ctx)
        {
            var hammer = ctx.Prefab("BigHammer").AddComponent<BigHammerScript>();
            hammer.loadingData = CourierPrefab();
            hammer.particle = Pooled(ctx, "HitParticle");
            hammer.particleEnd = Pooled(ctx, "SmashParticle");
            hammer.MinimumVelocity = 2f;
            // Four entries, so indexes 0 to 3 exist and the hammer is given no entry for a fifth
            // prison.
            hammer.BaseLevel = new[] { BaseLevel(1), BaseLevel(2), BaseLevel(3), BaseLevel(4) };   // [n]: after prison n
            // The door gets a thin box collider, 0.8 by 2 by 0.1, placed at (1, 1, -1.5) under the
            // cell.
            Obj("Door", new Vector3(1f, 1f, -1.5f), ctx.Cell, "Door").AddComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 0.1f);
            var preload = Obj("PreloadingManager").AddComponent<PreloadingManager>();
            // As on the score tablet, the preloader is limited to the global score goals, read
            // from tables/GlobalScoreGoal.txt.
            preload.OnlyPreloadGlobalScore = true;
            preload.GlobalScoreGoal = Data("tables/GlobalScoreGoal.txt");
        }

        // After the big hammer: the run's stats against the prison's goals, the medal, Continue (next prison or credits), Menu.
        static partial void BuildPrisonScore(ref bool built)
        {
            var tablet = ScoreTablet(false);
            var cont = Obj("ContinueInPrison", tablet.transform).AddComponent<ContinueInPrisonScore>();
            // The two text links go on the first child of the Continue button, which is its label.
            var label = UIButton("Continue", tablet.transform, cont.NextPrison, "").transform.GetChild(0).gameObject;
            // TextLink leaves both links disabled, so GameTextLink.OnEnable writes no text here;
            // whichever link is enabled later shows its Menu text, id 10 or 11.
            cont.Next = TextLink(label, 10);
            cont.EndGame = TextLink(label, 11);
            built = true;
        }

        // The sandbox's day limit: the same tablet with the tier, the final score (kept as high score), Continue reopens the save.
        static partial void BuildSandboxScore(ref bool built)
        {
            var tablet = ScoreTablet(true);
            // GetComponentsInChildren returns the rows in hierarchy order: Items value, Days,
            // Times caught, then Tier. Tier exists only because sandbox is true, which is why
            // stats[3] is valid here.
            var stats = tablet.GetComponentsInChildren<UIStat>();
            var final = Obj("FinalScore", tablet.transform);
            Label("stat-value", final.transform);
            var score = final.AddComponent<UIFinalScore>();
            // FinalScore is created after the rows and holds no UIStat, so stat1 to stat4 are
            // exactly the four rows.
            score.stat1 = stats[0]; score.stat2 = stats[1]; score.stat3 = stats[2]; score.stat4 = stats[3];
            var cont = Obj("ContinueInSandbox", tablet.transform).AddComponent<ContinueInSandboxMode>();
            UIButton("Continue", tablet.transform, cont.NextPrison, "Continue");
            built = true;
        }

        // The end credits: GeneriqueManager's slides, then the main menu.
        static partial void BuildEndGame(ref bool built)
        {
            Rig(Vector3.zero);
            Obj("FogManager").AddComponent<FogManager>();
            Obj("JailWall").AddComponent<JailWallManager>();
            Obj("EndGame").AddComponent<EndGameManager>();
            var credits = Obj("Generique", new Vector3(0, 1.7f, 3)).AddComponent<GeneriqueManager>();
            credits.timePerSlide = 4f;
            credits.slideNumber = 3;
            Label("Slide", credits.transform);
            built = true;
        }

        /// <summary>
        /// Shared by both score scenes: rig, fog, wall, goal preloader, then the tablet with its
        /// UI, save manager, medal and rows. A Menu button comes last.
        /// </summary>
        static GameObject ScoreTablet(bool sandbox)
        {
            Rig(Vector3.zero);
            Obj("FogManager").AddComponent<FogManager>();
            Obj("JailWall").AddComponent<JailWallManager>();
            var preload = Obj("PreloadingManager").AddComponent<PreloadingManager>();
            preload.OnlyPreloadGlobalScore = true;
            preload.GlobalScoreGoal = Data("tables/GlobalScoreGoal.txt");
            var tablet = Obj("Tablet", new Vector3(0, 1.4f, 0.8f));
            var ui = tablet.AddComponent<UIStatTablet>();
            tablet.AddComponent<SaveManager>();
            var medalGo = Obj("Medal", tablet.transform);
            medalGo.AddComponent<Image>();
            var medal = medalGo.AddComponent<UIMedal>();
            // The order is bronze, silver, gold, so index 0 is the lowest medal.
            medal.medals = new[] { new Sprite { name = "bronze medal" }, new Sprite { name = "silver medal" }, new Sprite { name = "gold medal" } };
            // Items value is the only shared row with over set to true; for Days and Times caught,
            // a lower value is the goal. All three rows report to the same medal.
            Stat(tablet.transform, "Items value", true, medal);
            Stat(tablet.transform, "Days", false, medal);
            Stat(tablet.transform, "Times caught", false, medal);
            // The sandbox Tier row is given no medal.
            if (sandbox) Stat(tablet.transform, "Tier", true, null);
            UIButton("Menu", tablet.transform, ui.Menu, "Menu");
            return tablet;
        }

        // One row: its name, the value counting against the goal ("stat-value"), the tick and its background.
        static void Stat(Transform tablet, string name, bool over, UIMedal medal)
        {
            var go = Obj(name, tablet);
            var stat = go.AddComponent<UIStat>();
            stat.WantOverThreshold = over;
            stat.medal = medal;
            Label("stat-value", go.transform);
            Label("check", go.transform, "✔");
            Obj("back", go.transform).AddComponent<RawImage>();
        }

        /// <summary>
        /// Adds a disabled GameTextLink whose only entry, plateformTexts[0], is a Menu text with
        /// the given id.
        /// </summary>
        static GameTextLink TextLink(GameObject label, int menuId)
        {
            var link = label.AddComponent<GameTextLink>();
            link.plateformTexts = new[] { new GameTextLink.PlateformText { Type = "Menu", ID = menuId } };
            link.enabled = false;
            return link;
        }
    }
}
