/*
 * Builds a prison scene in code and hands a shared PrisonContext to the parts that fill it in.
 * BuildPrison first makes the rig, the cell and its fixed managers. The particle and item prefabs
 * come first, because GameSystem looks up particles by name in ctx.Prefabs and reads the item
 * banks that ItemPrefabs leaves in a static field. GameSystem also reads the courier the menu sent
 * and resolves its sandbox starter pack. The tablet, head displays, spawner, NPC set-up and cell
 * props follow, then the partial hooks, in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvafen;
using NewtonVR;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    // What the prison builder hands to each part's hook (PrisonCell, PrisonCrafting, PrisonNpcs…).
    public sealed class PrisonContext
    {
        /// <summary>
        /// The prison number parsed from the scene name; in BuildOrder it is 1 to 4.
        /// </summary>
        public int Number;
        public GameSystemScript Game;
        public Transform Cell;
        public NVRPlayer Rig;
        public ObjectDatabase Objects;
        public TabReader Tabs;
        public JobReader Jobs;
        public NPCDatabase Npcs;
        public CrowdManager Crowd;
        public DataToLoad Sent;     // what the menu's courier brings into this scene, if any
        /// <summary>
        /// Prefabs made during the build, keyed by name: particles, items, furniture, NPCs and
        /// announcer visuals. A second prefab with the same name would replace the first.
        /// </summary>
        public Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// An unknown name yields null instead of throwing, so arrays filled through this method
        /// hold null for any missing name.
        /// </summary>
        public GameObject Prefab(string name) => Prefabs.TryGetValue(name, out var p) ? p : null;
    }

    public static partial class Scenes
    {
        // Parts that later issues fill in their own files (each gets the context once the core is built).
        static partial void PrisonCell(PrisonContext ctx);
        static partial void PrisonCrafting(PrisonContext ctx);
        static partial void PrisonNpcs(PrisonContext ctx);
        static partial void PrisonGuards(PrisonContext ctx);
        static partial void PrisonDealer(PrisonContext ctx);
        static partial void PrisonArcade(PrisonContext ctx);
        static partial void PrisonHints(PrisonContext ctx);
        static partial void PrisonTutorial(PrisonContext ctx);
        static partial void PrisonEnd(PrisonContext ctx);

        // The items of the tables (data/tables/Resources<N>.txt): (key, bank). Banks: r ressource, c completed, t tool, m meuble.
        static readonly (string name, char bank)[] Items =
        {
            ("Tobacco", 'r'), ("Paper", 'r'), ("Sugar", 'r'), ("Lighter", 't'), ("Spoon", 't'), ("Cigarette", 'c'), ("Moonshine", 'c'),
            ("Plant", 'm'), ("Shelf Drawer", 'm'), ("Money", 'c'), ("Skillpoint", 'c'), ("Golden Bobby", 'c'), ("BigHammer", 'c'), ("Container", 't'),
        };

        // MenuManager.BaseLevel[id] as the menu's inspector would hold it: a new campaign game in prison id.
        public static DataToLoad BaseLevel(int id) => new DataToLoad
        {
            version = "1.5.11.0", newSave = true, SaveName = "", Date = "", saveID = "0", PrisonID = id.ToString(),
            GameMode = "New," + id + ",skipTutorial,0", FirstDay = true, ressourcesOffreDemande = new List<string[]>(),
            Meubles = new[] { "Plant,Meuble,0.15,0,0.9,0,0,0,1,7" },   // a placed plant (a second one comes in the cell's furniture box)
            Craft = new[] { "Tobacco,Tobacco,0.3,0.1,0.3,0,0,0,0,1,0", "Paper,Paper,0.6,0.1,0.3,0,0,0,0,1,0", "Lighter,Lighter,0.5,0.1,0.6,0,0,0,0,1,0" },
            Containers = new string[0], actualJobsID = new int[0], jobsID = new int[0],
        };

        /// <summary>
        /// The static field outlives each scene build, so every scene after the first gets the
        /// prefab made on the first call.
        /// </summary>
        static GameObject courierPrefab;
        public static GameObject CourierPrefab()
        {
            if (courierPrefab != null) return courierPrefab;
            courierPrefab = Prefab("LoadingData");
            courierPrefab.AddComponent<LoadingDataCourier>();
            return courierPrefab;
        }

        static partial void BuildPrison(int number, ref bool built)
        {
            var ctx = new PrisonContext { Number = number };
            // The prison rig is the standard one; only here does its head also get ColorSuite and
            // DrawingShader.
            ctx.Rig = Rig(Vector3.zero);
            var head = ctx.Rig.Head.gameObject;
            head.AddComponent<ColorSuite>();
            head.AddComponent<DrawingShader>();
            Obj("FogManager").AddComponent<FogManager>();

            // The cell root stays at the world origin; the jail wall, waypoint, spawner, clock and
            // Bobby stand are positioned relative to it.
            ctx.Cell = Obj("Cell").transform;
            Obj("JailWall", ctx.Cell).AddComponent<JailWallManager>();
            Obj("JailWaypoint", new Vector3(0, 0.7f, 0), ctx.Cell).AddComponent<JailWaypoint>();   // where the morning search looks from
            // Particles and ItemPrefabs must run before GameSystem, which reads ctx.Prefabs and
            // bankLists.
            Particles(ctx);
            ItemPrefabs(ctx);
            Tutorials(ctx);     // awake before GameSystemScript, whose courier may load a tutorial at once
            GameSystem(ctx);
            Obj("SaveManager").AddComponent<SaveManager>();
            SaveNotice(ctx);
            Obj("UISpawner").AddComponent<UISpawnerManager>();
            Obj("DealerDatabase").AddComponent<DealerDatabase>();
            // The tablet, head displays, spawner, NPCs and cell props come after GameSystem, so
            // ctx.Game, ctx.Tabs and ctx.Jobs are set when they run.
            Tablet(ctx);
            HeadDisplays(ctx);
            Spawner(ctx);
            Npcs(ctx);
            CellProps(ctx);
            var arcade = Obj("ArcadeBank").AddComponent<ArcadeBank>();

            // The hooks run only after the core is built, in this order; a hook with no
            // implementing part is dropped from the build.
            PrisonCell(ctx);
            PrisonCrafting(ctx);
            PrisonNpcs(ctx);
            PrisonGuards(ctx);
            PrisonDealer(ctx);
            PrisonArcade(ctx);
            PrisonHints(ctx);
            PrisonTutorial(ctx);
            PrisonEnd(ctx);
            built = true;
        }

        // MainParticule: 0 spawn, 1 refused, 2.., 3 poof, 4 detected, 8 Bobby's poof; all pooled particles.
        static void Particles(PrisonContext ctx)
        {
            // These names only decide creation order. MainParticule's indices come from the
            // identical list in GameSystem, so a name added here also has to be added there to
            // reach MainParticule.
            var names = new[] { "SpawnParticle", "RefuseParticle", "SellParticle", "DeleteParticle", "DetectParticle",
                "MoneyParticle", "CraftParticle", "StepParticle", "BobbyPoof", "TierParticle" };
            foreach (var n in names)
                Pooled(ctx, n);
        }

        // A pooled particle: its AutoDestroy is the SpawnableObject the pool resets on each reuse.
        static GameObject Pooled(PrisonContext ctx, string name)
        {
            var p = Prefab(name);
            p.AddComponent<ParticleSystem>();
            // Each pooled particle's AutoDestroy ID is its prefab name, e.g. "BobbyPoof".
            p.AddComponent<AutoDestroy>().ID = name;
            ctx.Prefabs[name] = p;
            return p;
        }

        static GameObject Item(PrisonContext ctx, string name)
        {
            var p = Prefab(name);
            var body = p.AddComponent<Rigidbody>();
            p.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            // An item's Ressource has ID and Type both set to its table key, e.g. "Tobacco".
            var res = p.AddComponent<Ressource>();
            res.ID = name;
            res.Type = name;
            // The grab component is given the same rigidbody made above.
            p.AddComponent<NVRInteractableItem>().Rigidbody = body;
            p.AddComponent<DetectableObject>();
            ctx.Prefabs[name] = p;
            return p;
        }

        static void ItemPrefabs(PrisonContext ctx)
        {
            // Each bank letter gets its own list before the items are sorted into them.
            var banks = new Dictionary<char, List<IconAndObject>>();
            foreach (var b in "rctms") banks[b] = new List<IconAndObject>();
            foreach (var (name, bank) in Items)
            {
                // Furniture calls Item first, so furniture prefabs carry everything items have and
                // are registered in ctx.Prefabs the same way.
                var p = bank == 'm' ? Furniture(ctx, name) : Item(ctx, name);
                // Icon and Texture are two separate blank sprites, both named after the item.
                banks[bank].Add(new IconAndObject { Name = name, Object = p, Icon = new Sprite { name = name }, Texture = new Sprite { name = name } });
            }
            // The banks go into a static field for GameSystem to read. ItemPrefabs must run
            // earlier in the same build; otherwise GameSystem reads a previous scene's lists, or
            // null on the first build.
            bankLists = banks;
        }

        static Dictionary<char, List<IconAndObject>> bankLists;

        static GameObject Furniture(PrisonContext ctx, string name)
        {
            var p = Item(ctx, name);
            // The 0.1 m item box is replaced with a 0.5 × 0.8 × 0.3 m box for furniture.
            p.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.3f);
            p.AddComponent<HighlightMeuble>();
            var m = p.AddComponent<Meuble>();
            m.type = name;
            // The three joined-object arrays are empty and of equal length.
            m.JoinedObject = new GameObject[0];
            m.OveridedJoinedObjectPosition = new Vector3[0];
            m.OveridedJoinedObjectRotation = new Vector3[0];
            var graph = Obj("Graph", p.transform);
            Obj("Sprite", graph.transform).AddComponent<SpriteRenderer>();
            Obj("HighlightMeuble", graph.transform);
            Obj("GreenHL", graph.transform);
            Obj("HighlightBox", Obj("Box", p.transform).transform);
            Obj("Colliders", p.transform);
            return p;
        }

        static void GameSystem(PrisonContext ctx)
        {
            var go = Obj("GameSystem");
            ctx.Objects = go.AddComponent<ObjectDatabase>();
            // The banks keep the order of Items: ressource holds Tobacco, Paper, Sugar; tool holds
            // Lighter, Spoon, Container; meuble holds Plant, Shelf Drawer; completed holds the
            // other six.
            ctx.Objects.ressourceBank = bankLists['r'].ToArray();
            ctx.Objects.completedBank = bankLists['c'].ToArray();
            ctx.Objects.toolBank = bankLists['t'].ToArray();
            ctx.Objects.meubleBank = bankLists['m'].ToArray();
            ctx.Objects.specialBank = new[] { "XP", "Escape" }.Select(n => new IconAndObject { Name = n, Icon = new Sprite { name = n } }).ToArray();   // blank icons: the art is not here
            ctx.Objects.CraftingBank = new IconAndObject[0];
            ctx.Objects.CraftableObjects = new CraftableObject[0];
            go.AddComponent<NameGenerator>();
            ctx.Tabs = go.AddComponent<TabReader>();
            ctx.Tabs.RawTab = new TextAsset[5];
            ctx.Jobs = go.AddComponent<JobReader>();
            ctx.Jobs.RawTab = new TextAsset[5];
            // Index i loads Resources<i>.txt and Jobs<i>.txt, so both readers get five tables,
            // numbered 0 to 4.
            for (int i = 0; i < 5; i++)
            {
                ctx.Tabs.RawTab[i] = Data("tables/Resources" + i + ".txt");
                ctx.Jobs.RawTab[i] = Data("tables/Jobs" + i + ".txt");
            }
            // OldRawTab is the same array object as RawTab, not a copy.
            ctx.Tabs.OldRawTab = ctx.Tabs.RawTab;
            ctx.Jobs.OldRawTab = ctx.Jobs.RawTab;
            ctx.Tabs.StarterPacks = new StarterPack[5];
            // Five identical packs, Prison0 to Prison4. Each holds Tobacco, Tobacco, Paper, Paper,
            // Lighter, Money, with repeated prefab entries giving the counts.
            for (int i = 0; i < 5; i++)
                ctx.Tabs.StarterPacks[i] = new StarterPack { Name = "Prison" + i, objs = new[] { ctx.Prefab("Tobacco"), ctx.Prefab("Tobacco"), ctx.Prefab("Paper"), ctx.Prefab("Paper"), ctx.Prefab("Lighter"), ctx.Prefab("Money") } };
            ctx.Tabs.SandboxStarterPack = new[]
            {
                new StarterPack { Name = "Cigarette", objs = new[] { ctx.Prefab("Tobacco"), ctx.Prefab("Paper"), ctx.Prefab("Lighter") } },
                new StarterPack { Name = "Erotic Letter", objs = new[] { ctx.Prefab("Paper"), ctx.Prefab("Paper"), ctx.Prefab("Money") } },
                new StarterPack { Name = "Rope", objs = new[] { ctx.Prefab("Sugar"), ctx.Prefab("Spoon") } },
            };
            // A prefab is one asset for every scene: the pack the sandbox menu sent is this prison's pack of that name.
            var sent = ctx.Sent = UnityEngine.Object.FindObjectOfType<LoadingDataCourier>()?.data;
            // The match is by Name: a sent "Rope" pack becomes this scene's Rope pack, and a name
            // not in the list makes Array.Find return null. With no courier in the scene, Sent
            // stays null and this line is skipped.
            if (sent?.StarterPack != null) sent.StarterPack = Array.Find(ctx.Tabs.SandboxStarterPack, s => s.Name == sent.StarterPack.Name);

            // GameSystemScript is added only once the database, readers, tables and resolved
            // starter pack are in place on the same object.
            var game = ctx.Game = go.AddComponent<GameSystemScript>();
            Obj("MusicPlayer", go.transform);
            game.tempsDeLaNuit = 180f;
            game.delaiJoursAvantGardes = 1;
            game.timeBonusPerObject = 5f;
            game.StaticShaderValues = new BaseShaderValue { Saturation = 1f, background = Color.black };
            game.DynamicShadersValues = new DayNightShaderValue
            {
                DayFilter = Color.white, DayFilterIntensity = 0.1f, NightFilter = new Color(0.2f, 0.2f, 0.6f), NightFilterIntensity = 0.6f,
                AlarmFilter = Color.red, AlarmFilterIntensity = 0.8f, DayExposure = 1f, NightExposure = 0.5f,
            };
            var parts = new[] { "SpawnParticle", "RefuseParticle", "SellParticle", "DeleteParticle", "DetectParticle",
                "MoneyParticle", "CraftParticle", "StepParticle", "BobbyPoof", "TierParticle" };
            // ConvertAll looks each name up through ctx.Prefab, so MainParticule[3] is
            // DeleteParticle and MainParticule[8] is BobbyPoof, matching the indices noted above
            // Particles.
            game.MainParticule = Array.ConvertAll(parts, ctx.Prefab);
            game.palette = new[] { Color.black, Color.white, Color.yellow, Color.red, Color.grey, Color.cyan, Color.white, Color.grey, Color.cyan, Color.yellow };
            game.UIColor = new[] { Color.white, Color.red, Color.yellow, Color.grey, Color.black };
            // The same cached courier prefab the menu uses.
            game.loadingData = CourierPrefab();
        }

        // The "Saving…" notice: letters made from HeadDisplay #5 that hop and fade (SaveAnimationManager).
        static void SaveNotice(PrisonContext ctx)
        {
            // The notice is a child of the head, 1.4 m up and 0.8 m forward in head space, so it
            // follows the view.
            var go = Obj("SaveAnimationManager", new Vector3(0, 1.4f, 0.8f), ctx.Rig.Head);
            go.AddComponent<SaveAnimationManager>();
            var anim = Obj("Saving", go.transform).AddComponent<SaveAnimation>();
            anim.offsets = new float[8];
            // Eight offsets, each 0.05.
            for (int i = 0; i < 8; i++) anim.offsets[i] = 0.05f;
            anim.frequency = 0.1f;
            anim.Char = Prefab("Letter");
            // The letter prefab carries a TextMeshProUGUI.
            anim.Char.AddComponent<TextMeshProUGUI>();
        }

        static void Tutorials(PrisonContext ctx)
        {
            // The tutorial area sits 40 m above the cell. The tutorial spawn anchor at 41.2 m is
            // 1.2 m above it, the same height as the cell's spawner.
            var go = Obj("TutorialManager", new Vector3(0, 40, 0));
            var tm = go.AddComponent<TutorialManager>();
            go.AddComponent<TutorialBank>().TutorialDatabase = new Tutorial[0];
            // Five empty lists, slots 0 to 4, so prison n reads slot n.
            tm.Tutorials = new[] { "", "", "", "", "" };   // one comma list per prison (LoadTutorial(id)); slot 0 takes the replayed ones
            var screen = Obj("TutorialScreen", go.transform);
            Obj("Anim", screen.transform).AddComponent<Animator>();
            Obj("Projecteur", Obj("Graph", Obj("Projection", go.transform).transform).transform);
            Obj("ButtonReset", go.transform);
            Obj("ButtonSkip", go.transform);
        }

        // The dealer's tablet as TraderMaster.Initialize finds it (its screens belong to the dealer's issue).
        static void Tablet(PrisonContext ctx)
        {
            // The tablet holder stands 1.6 m behind the origin, at 1.2 m.
            var holder = Obj("TabletHolder", new Vector3(0, 1.2f, -1.6f));
            var go = Obj("Tablet", holder.transform);
            go.AddComponent<GraphicRaycaster>();
            var trade = go.AddComponent<DealerTradeScript>();
            var jobs = go.AddComponent<DealerJobScript>();
            var master = go.AddComponent<TraderMaster>();
            // No menus are given; master.boxAnim and background sit on the tablet object itself.
            master.menus = new Jalvafen.Menu[0];
            master.boxAnim = go.AddComponent<Animator>();
            master.background = go.AddComponent<Image>();
            trade.MoneyStack = 50;
            // A single ObjectTag prefab serves as the row template for all three containers.
            var tag = TagRow();
            trade.marcket = Container<MarcketContainer>("Market", go.transform, tag);
            trade.playerStuff = Container<PlayerStuffContainer>("PlayerStuff", go.transform, tag);
            trade.basket = Container<ObjectTagContainer>("Basket", go.transform, tag);
            var balance = Obj("Balance", go.transform);
            balance.AddComponent<Image>();
            trade.balanceText = Label("BalanceText", balance.transform, "0");
            trade.equalText = Label("Equal", balance.transform, "=");
            var skill = Obj("Skill", go.transform);
            trade.skillBalanceText = Label("SkillText", skill.transform, "0");
            var rep = Obj("RepBar", go.transform);
            rep.AddComponent<Slider>();
            rep.AddComponent<RepBarWrapper>().repText = Label("RepText", rep.transform);
            // The job window is a prefab, while jobContent is a live object under the tablet.
            jobs.JobWindow = JobWindowRow();
            jobs.jobContent = Obj("JobContent", go.transform);
            var tiers = Obj("Tiers", go.transform).AddComponent<TierWrapper>();
            tiers.tierTag = new GameObject[0];
            tiers.superTracker = Obj("SuperTracker", tiers.transform);
            tiers.text = Label("TierText", tiers.superTracker.transform);
            jobs.tierWrapper = tiers;
            // No reward anchors are given.
            jobs.repRewardAnchors = new Transform[0];
        }

        // A row of the tablet's lists (ObjectTag): icon, price, quantity, lock, sold-out mark, variation arrow.
        static GameObject TagRow()
        {
            var p = Prefab("ObjectTag");
            p.AddComponent<Button>();
            Obj("ObjectSprite", p.transform).AddComponent<Image>();
            Obj("SoldOut", p.transform);
            Label("Text", Obj("Price", p.transform).transform);
            var lockTag = Obj("Lock", p.transform);
            Label("Text", lockTag.transform);
            Obj("lock", lockTag.transform).AddComponent<Image>();
            Label("Text", Obj("Quantity", p.transform).transform);
            Obj("Variation", p.transform).AddComponent<Animator>();
            // ObjectTag is added after all of the row's children exist.
            p.AddComponent<ObjectTag>();
            return p;
        }

        // A job's window on the tablet: name, needs, rewards and the complete button.
        static GameObject JobWindowRow()
        {
            var p = Prefab("JobWindow");
            Label("Text", Obj("Label", p.transform).transform);
            Obj("Back", Obj("Background", p.transform).transform).AddComponent<Image>();
            // Three need slots with a state marker, then three reward slots without one.
            for (int i = 0; i < 3; i++) Slot<JobTag>("Need" + i, p.transform, true);
            for (int i = 0; i < 3; i++) Slot<RewardTag>("Reward" + i, p.transform, false);
            var state = Obj("Complete", p.transform);
            state.AddComponent<Button>();
            Obj("ColorPiece", state.transform).AddComponent<Image>();
            Obj("State", state.transform).AddComponent<Image>();
            state.AddComponent<StateTag>();
            p.AddComponent<JobWindow>();
            return p;
        }

        static void Slot<T>(string name, Transform parent, bool withState) where T : Component
        {
            var go = Obj(name, parent);
            Obj("ObjectSprite", go.transform).AddComponent<Image>();
            Label("Text", Obj("Quantity", go.transform).transform);
            if (withState)
            {
                var st = Obj("State", go.transform);
                Obj("ColorPiece", st.transform).AddComponent<Image>();
                Obj("State", st.transform).AddComponent<Image>();
                st.AddComponent<StateTag>();
            }
            // The component goes on only after the slot's children are built.
            go.AddComponent<T>();
        }

        static T Container<T>(string name, Transform parent, GameObject tag) where T : ObjectTagContainer
        {
            var c = Obj(name, parent).AddComponent<T>();
            c.content = Obj("Content", c.transform).AddComponent<VerticalLayoutGroup>().transform;
            // Only an exact MarcketContainer gets one child per MarcketType name, each with a
            // "Grid" child; the type test is exact, so a subclass would not.
            if (typeof(T) == typeof(MarcketContainer))
                foreach (var n in Enum.GetNames(typeof(MarcketType))) Obj("Grid", Obj(n, c.content).transform);
            c.objectTag = tag;
            return c;
        }

        // UIManager's morning date board and search banner, with the animation events their scripts wait for.
        static void HeadDisplays(PrisonContext ctx)
        {
            // The two displays are prefabs stored on UIManager, not live objects.
            var ui = Obj("UIManager").AddComponent<UIManager>();
            var date = Prefab("MorningDate");
            date.AddComponent<MorningDate>();
            var anim = date.AddComponent<Animator>();
            // The "in" clip gets an AnimDone event at 3 s; the search banner gets the same event
            // below.
            anim.AddEvent("in", 3f, "AnimDone");
            var board = Obj("Board", new Vector3(0, 0, 1.5f), date.transform);
            Label("Day", board.transform);
            Label("Date", board.transform);
            Label("Count", board.transform);
            ui.headDisplayPrefab = date;
            var search = Prefab("MorningSearch");
            var msd = search.AddComponent<MorningSearchDisplay>();
            search.AddComponent<Animator>().AddEvent("in", 3f, "AnimDone");
            // The search banner has a single text, on its own board 1.5 m ahead.
            msd._displayText = new[] { Label("Text", Obj("Board", new Vector3(0, 0, 1.5f), search.transform).transform) };
            ui.morningSearchDisplay = search;
        }

        // The hatch the starter pack and purchases drop from.
        static void Spawner(PrisonContext ctx)
        {
            // The spawner is in the cell, 1.2 m up and 1.3 m behind the origin; the items come out
            // of the hatch at its anchor, 0.2 m in front.
            var go = Obj("MainSpawner", new Vector3(0, 1.2f, -1.3f), ctx.Cell);
            var hatch = Obj("Hatch", go.transform);
            hatch.AddComponent<Animator>();
            var anchor = Obj("Anchor", new Vector3(0, 0, 0.2f), hatch.transform);
            var spawner = go.AddComponent<MainSpawner>();
            // Both anchors go in through reflection by field name; the tutorial anchor has no
            // parent, so its 41.2 m is in world space.
            Set(spawner, "jailSpawnAnchor", anchor.transform);
            Set(spawner, "tutorialSpawnAnchor", Obj("TutorialAnchor", new Vector3(0, 41.2f, 0)).transform);
            var manager = go.AddComponent<MainSpawnerManager>();
            manager.openingDoorDelay = 1f;
            manager.delayBetweenObjects = 0.3f;
        }

        /// <summary>
        /// GetField returns null when no field has that exact case-sensitive name on the runtime
        /// type, and SetValue then throws. Private fields declared on a base class are not found
        /// with these flags.
        /// </summary>
        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(o, value);

        static void Npcs(PrisonContext ctx)
        {
            var paths = Obj("Paths");
            // The nodes run along negative z from the cell: entrance at -12, shortcut at -6,
            // corridor at (3, 0, -4), and the cell node at -2.2.
            Node("Entrance", new Vector3(0, 0, -12), paths.transform, PathNode.NodeType.Entrance);
            Node("Shortcut", new Vector3(0, 0, -6), paths.transform, PathNode.NodeType.Shortcut);
            Node("Corridor", new Vector3(3, 0, -4), paths.transform, PathNode.NodeType.Single);
            var cell = Node("CellNode", new Vector3(0, 0, -2.2f), paths.transform, PathNode.NodeType.Cell);
            // The secondary spot sits 0.4 m further in, inside the cell node; Euler(0, 0, 0) is
            // the identity rotation.
            var spot = Obj("secondaryNode", new Vector3(0, 0, 0.4f), cell.transform);
            spot.transform.rotation = Quaternion.Euler(0, 0, 0);
            var pm = paths.AddComponent<PathsManager>();
            // The single path, "Patrol" with ID 0, holds only the cell node.
            pm.levelPaths = new[] { new PathInfo { name = "Patrol", pathID = 0, nodesTransforms = new List<Transform> { cell.transform } } };

            var crowd = ctx.Crowd = Obj("CrowdManager").AddComponent<CrowdManager>();
            crowd.gameObject.AddComponent<NPCSpawnerManager>();
            var bank = crowd.gameObject.AddComponent<AnnouncerVisualsBank>();
            // No dude cells are given; up to 2 dudes and up to 2 patrols per night.
            crowd.dudeCells = new DudeCell[0];
            crowd.maxDudeNumber = 2;
            crowd.maxPatrolsPerNight = 2;
            crowd.patrolInterval = 60;
            crowd.dudeSpawnInterval = 40;
            crowd.activeAnnouncers = new List<Announcer>();
            var db = ctx.Npcs = crowd.gameObject.AddComponent<NPCDatabase>();
            // One NpcModel prefab serves every NPC, dude and guard info below.
            var model = Prefab("NpcModel");
            model.AddComponent<Animator>();
            model.AddComponent<CharacterAnimator>();
            model.AddComponent<CharacterRandomizer>();
            var mesh = Obj("Body", Obj("Rig", model.transform).transform);
            // Seven appearance parts, each a SkinnedMeshRenderer under Body.
            foreach (var part in new[] { "Glasses", "Piercing", "Hair", "Hat", "Moustache", "LargeEyes", "Skin" })
                Obj(part, mesh.transform).AddComponent<SkinnedMeshRenderer>();
            Obj("Flashlight", mesh.transform).AddComponent<Klak.Motion.BrownianMotion>();
            var bodyCol = Obj("Collider", mesh.transform);
            bodyCol.AddComponent<Rigidbody>().isKinematic = true;
            Obj("DefaultLook", new Vector3(0, 1.6f, 1), model.transform);
            Obj("Eye", new Vector3(0, 1.6f, 0.1f), model.transform).AddComponent<Eye>();
            // The model's SpawnableObject ID matches its prefab name.
            model.AddComponent<SpawnableObject>().ID = "NpcModel";
            db.NPCinfosBank = new[] { new NPCInfo { name = "Dealer", model = model, moveSpeed = 1.5f }, new NPCInfo { name = "Announcer", model = model, moveSpeed = 1.5f } };
            db.DudeInfosBank = new[] { new DudeInfo { name = "Dude", model = model, moveSpeed = 1f, wanderDist = 3, wanderDelay = 5 } };
            db.GardeInfosBank = new[] { new GardeInfo { name = "Garde", model = model, moveSpeed = 1f, probWeight = 1 } };
            // Chained assignment: all three fields get the same one-element array instance, so
            // changing an element through one field shows in the others.
            db.CopsMaleTextures = db.CopsFemaleTextures = db.DudesTextures = new Texture[] { new Texture() };
            db.dealerPrefab = Npc<Dealer>(ctx, "Dealer");
            db.gardePrefab = Npc<Garde>(ctx, "Garde");
            db.dudePrefab = Npc<Dude>(ctx, "Dude");
            // Npc registers each prefab in ctx.Prefabs under the name passed in, before
            // AnnouncerPrefab renames it, so "BasicAnnouncer" still finds it there.
            db.basicAnnouncerPrefab = AnnouncerPrefab<BasicAnnouncer>(ctx, "BasicAnnouncer");
            db.gameStartAnnouncerPrefab = AnnouncerPrefab<GameStartAnnouncer>(ctx, "GameStartAnnouncer");
            db.postFouilleAnnouncerPrefab = AnnouncerPrefab<PostFouilleAnnouncer>(ctx, "PostFouilleAnnouncer");
            db.firstFouilleAnnouncerPrefab = AnnouncerPrefab<FirstFouilleAnnouncer>(ctx, "FirstFouilleAnnouncer");

            // Tips' visuals: [0] first day (arrows to the clock and to Bobby), [1] arcade, [2] first search, [3] sandbox.
            var toClock = Visual(ctx, "ClockVisual", Arrowfeedback.Clock);
            var toBobby = Visual(ctx, "BobbyVisual", Arrowfeedback.Bobby);
            var plain = Visual(ctx, "TipVisual", Arrowfeedback.nothing);
            var firstDay = new GameObject[8];
            // All eight first-day slots start as the plain visual, then slot 2 points to the clock
            // and slot 5 to Bobby; it is the same prefab object repeated, not copies.
            for (int i = 0; i < 8; i++) firstDay[i] = plain;
            firstDay[2] = toClock;
            firstDay[5] = toBobby;
            // The stack order gives the bank's indices 0 to 3, and only FirstDay has visuals.
            bank.visuals = new[] { new VisualsStack { Name = "FirstDay", objs = firstDay }, new VisualsStack { Name = "Arcade", objs = new GameObject[0] },
                new VisualsStack { Name = "FirstSearch", objs = new GameObject[0] }, new VisualsStack { Name = "Sandbox", objs = new GameObject[0] } };
        }

        static GameObject Node(string name, Vector3 pos, Transform parent, PathNode.NodeType type)
        {
            var go = Obj(name, pos, parent);
            go.AddComponent<PathNode>().currentNodeType = type;
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // A trigger 1 m wide, 2 m high and 0.5 m deep marks each node.
            box.size = new Vector3(1, 2, 0.5f);
            return go;
        }

        static GameObject Npc<T>(PrisonContext ctx, string name) where T : NPC
        {
            var p = Prefab(name);
            p.AddComponent<NavMeshAgent>().speed = 2f;
            p.AddComponent<PathfindingAgent>();
            var body = p.AddComponent<Rigidbody>();
            // The body is kinematic, so the NPC's movement comes from the NavMeshAgent, not from
            // physics.
            body.isKinematic = true;
            p.AddComponent<CapsuleCollider>();
            var npc = p.AddComponent<T>();
            // The NPC's ID is its prefab name, e.g. "Garde".
            npc.ID = name;
            Obj("Model", p.transform);
            Obj("HandPivot", new Vector3(0.3f, 1.1f, 0.3f), p.transform).AddComponent<Animator>();
            Obj("TeteRaycast", new Vector3(0, 1.7f, 0.2f), p.transform);
            // Registered under the name passed in, even if the caller renames the prefab
            // afterwards.
            ctx.Prefabs[name] = p;
            return p;
        }

        // Every announcer prefab is named "Announcer": its NPCInfo, and the NPCname CrowdManager tracks announcers by.
        static GameObject AnnouncerPrefab<T>(PrisonContext ctx, string name) where T : Announcer
        {
            var p = Npc<T>(ctx, name);
            p.name = "Announcer";
            // GetComponent returns the T component that Npc just added.
            var a = p.GetComponent<T>();
            a.canvas = Obj("Canvas", new Vector3(0, 1.6f, 0.3f), p.transform);
            a.canvas.AddComponent<Canvas>();
            a.announceTextSolo = Label("TextSolo", a.canvas.transform);
            a.announceTextWithVisuals = Label("TextWithVisuals", a.canvas.transform);
            a.visualAnchor = Obj("VisualAnchor", new Vector3(0, 0.3f, 0), a.canvas.transform).transform;
            a.visuals = new GameObject[0];
            // These listeners do nothing; the button fields hold the buttons the announcer uses.
            a.doneButton = UIButton("okAnnouncer", a.canvas.transform, () => { }, "OK");
            // The type tests add extras only to GameStartAnnouncer and FirstFouilleAnnouncer;
            // BasicAnnouncer gets only the common canvas.
            var start = a as GameStartAnnouncer;
            if (start != null)
            {
                start.startButton = UIButton("startButton", a.canvas.transform, () => { }, "Start");
                start.quitButton = UIButton("quitButton", a.canvas.transform, () => { }, "Quit");
                var box = Obj("BobbySellingBox", new Vector3(0, -0.6f, 0.2f), a.canvas.transform);
                var trigger = box.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                // The selling box's trigger is 0.4 × 0.3 × 0.4 m, 0.6 m below the canvas.
                trigger.size = new Vector3(0.4f, 0.3f, 0.4f);
                box.AddComponent<Animator>();
                start.sellingBox = box.AddComponent<BobbySellingBox>();
                start.sellingBox.forceDeMultiplierDeRejet = 100f;
            }
            var first = a as FirstFouilleAnnouncer;
            if (first != null)
            {
                first.startButton = UIButton("startButton", a.canvas.transform, () => { }, "Start");
                first.WrapperScreen = Obj("WrapperScreen", a.canvas.transform);
                first.TutorialScreens = Obj("TutorialScreens", a.canvas.transform);
            }
            // PostFouilleAnnouncer and FirstFouilleAnnouncer both get the scroll panel, scroll bar
            // and row template. These fields are set by name through Set, so they must keep these
            // exact names.
            if (a is PostFouilleAnnouncer || first != null)
            {
                var scroll = Obj("Scroll", a.canvas.transform);
                var panel = Obj("Panel", scroll.transform);
                Set(a, "scrollingPanel", panel.transform);
                Set(a, "scrollBar", Obj("ScrollBar", scroll.transform).AddComponent<Scrollbar>());
                var row = Prefab("FouilleRow");
                row.AddComponent<FouilleDisplayWrapper>();
                Set(a, "WrapperTemplate", row);
            }
            return p;
        }

        static GameObject Visual(PrisonContext ctx, string name, Arrowfeedback feedback)
        {
            var p = Prefab(name);
            p.AddComponent<AnnouncerVisual>().feedback = feedback;
            // The visual's ID is its prefab name, and the prefab is registered under that name
            // too.
            p.GetComponent<AnnouncerVisual>().ID = name;
            ctx.Prefabs[name] = p;
            return p;
        }

        // The clock on the wall, Bobby on his stand, and the first-day guidance.
        static void CellProps(PrisonContext ctx)
        {
            var clock = Obj("Clock", new Vector3(1.4f, 1.7f, 0), ctx.Cell);
            clock.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.3f, 0.3f);
            Obj("GrandeAiguille", clock.transform);
            Obj("PetiteAiguille", clock.transform);
            // The clock text takes its content through GameTextLink, from the "Clock" type in the
            // first entry.
            Label("ClockText", clock.transform).gameObject.AddComponent<GameTextLink>().plateformTexts[0].Type = "Clock";
            clock.AddComponent<ClockScript>();

            var stand = Obj("BobbyStand", new Vector3(-1.2f, 1f, 1.2f), ctx.Cell);
            var bobby = Obj("Bobby", Vector3.zero, stand.transform);
            var body = bobby.AddComponent<Rigidbody>();
            // Cell Bobby is kinematic, so he rests on his stand until he is grabbed.
            body.isKinematic = true;
            bobby.AddComponent<SphereCollider>().radius = 0.08f;
            var res = bobby.AddComponent<Ressource>();
            // Type and ID are both "Bobby", a key that is not in Items, so he has no entry in any
            // item bank.
            res.Type = "Bobby";
            res.ID = "Bobby";
            bobby.AddComponent<NVRInteractableItem>().Rigidbody = body;
            var rtm = bobby.AddComponent<BobbyReturnToMenu>();
            // The same two-second shake time as the first menu's Bobby.
            rtm.timeToShake = 2f;
            Obj("Sprite", bobby.transform).AddComponent<SpriteRenderer>();

            var guide = Obj("GuidanceSpawner").AddComponent<GuidanceSpawner>();
            guide.helperDelay = 10f;
            guide.faeryBobby = Prefab("FaeryBobby");
            // FaeryBobby and Arrow are prefabs whose component IDs match their prefab names.
            guide.faeryBobby.AddComponent<FaeryBobbyComponent>().ID = "FaeryBobby";
            guide.arrowFeedback = Prefab("Arrow");
            guide.arrowFeedback.AddComponent<BillboardUI>().ID = "Arrow";
            // The first-day tutorial targets the clock object made above.
            Obj("FirstDayTutorial", ctx.Cell).AddComponent<FirstDayTutorial>().target = clock;
        }
    }
}
