using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    // Guards and searches (issue 7): the patrol path past the cell, the guards' looks, hideouts in the plant pot and the
    // sandbox's shelf drawer, the confiscation report's rows and scroll buttons, the first search's pages, the inmates'
    // cells, StopIsolement.
    public static partial class Scenes
    {
        static partial void PrisonGuards(PrisonContext ctx)
        {
            var paths = UnityEngine.Object.FindObjectOfType<PathsManager>();
            var west = Node("CorridorWest", new Vector3(-3, 0, -4), paths.transform, PathNode.NodeType.Single);
            Func<string, Transform> node = n => paths.transform.Find(n);
            paths.levelPaths = new[] { new PathInfo { name = "Patrol", pathID = 0, nodesTransforms = new System.Collections.Generic.List<Transform>
                { node("Corridor"), node("CellNode"), west.transform, node("Entrance") } } };
            foreach (var n in paths.GetComponentsInChildren<PathNode>()) n.gameObject.layer = 2;   // "Ignore Raycast": the guards look through them
            var crowd = ctx.Crowd;
            crowd.firstPathID = 0;
            crowd.pauseDuration = 3f;
            crowd.patrolInterval = 20f;
            crowd.copIntervalRandModifier = 5f;
            crowd.dudeSpawnInterval = 20f;
            crowd.dudeIntervalRandModifier = 5f;
            ctx.Npcs.gardePrefab.tag = "Garde";
            ctx.Npcs.GardeInfosBank = new[]
            {
                new GardeInfo { name = "Paul", model = ctx.Npcs.GardeInfosBank[0].model, moveSpeed = 1.2f, probWeight = 2, gender = Gender.Male, hasFlashlight = true },
                new GardeInfo { name = "Bertha", model = ctx.Npcs.GardeInfosBank[0].model, moveSpeed = 1f, probWeight = 1, gender = Gender.Female, pauseDurationModifier = 1f },
            };
            ctx.Npcs.DudeInfosBank[0].wanderDist = 1.5f;   // inmates stay in the corridor, out of the player's cell
            crowd.dudeCells = new DudeCell[2];
            for (int i = 0; i < 2; i++)
                crowd.dudeCells[i] = Obj("DudeCell" + (i + 1), new Vector3(i == 0 ? 12f : -12f, 0, 0)).AddComponent<DudeCell>();

            // The plant's pot and the shelf's drawer hide what is put wholly inside them; furniture itself is no contraband a
            // guard takes.
            foreach (var (kind, name, size) in new[] { ("Plant", "Pot", new Vector3(0.4f, 0.3f, 0.4f)), ("Shelf Drawer", "Drawer", new Vector3(0.4f, 0.2f, 0.25f)) })
            {
                UnityEngine.Object.DestroyImmediate(ctx.Prefab(kind).GetComponent<DetectableObject>());
                var hideout = Obj(name, new Vector3(0, 0.2f, 0), ctx.Prefab(kind).transform.Find("Colliders"), "Hideout");
                hideout.AddComponent<BoxCollider>().isTrigger = true;
                hideout.GetComponent<BoxCollider>().size = size;
                hideout.layer = 2;
            }

            // The report: a row (icon, quantity) per lost item type, and buttons that scroll the list.
            foreach (var a in new Announcer[] { ctx.Npcs.postFouilleAnnouncerPrefab.GetComponent<PostFouilleAnnouncer>(), ctx.Npcs.firstFouilleAnnouncerPrefab.GetComponent<FirstFouilleAnnouncer>() })
            {
                var row = (GameObject)a.GetType().GetField("WrapperTemplate").GetValue(a);
                var w = row.GetComponent<FouilleDisplayWrapper>();
                w.icon = Obj("Icon", row.transform).AddComponent<Image>();
                w.qtyText = Label("Quantity", row.transform);
                var view = a.canvas.transform.Find("Scroll").gameObject.AddComponent<ScrollRect>();   // what the bar moves: the rows' panel
                view.content = view.transform.Find("Panel").gameObject.AddComponent<RectTransform>();
                view.content.sizeDelta = new Vector2(100f, 300f);                                          // three views high
                view.verticalScrollbar = view.transform.Find("ScrollBar").GetComponent<Scrollbar>();
                view.verticalScrollbar.value = 1f;                                                         // at the top, as the rows are
                Set(a, "scrollingPanel", view.content);
                var scroll = view.transform;
                UIButton("subact_ScrollUp", scroll, Bound(a, nameof(ScrollUp)), "^");
                UIButton("subact_ScrollDown", scroll, Bound(a, nameof(ScrollDown)), "v");
            }
            var pages = new GameObject[4];
            for (int i = 0; i < 4; i++) pages[i] = ctx.Prefab("TipVisual");
            crowd.GetComponent<AnnouncerVisualsBank>().visuals[2].objs = pages;

            // By the cell door: a hand in it with the trigger pressed ends the search.
            var stop = Obj("StopIsolement", new Vector3(0.9f, 1.1f, -1.4f), ctx.Cell);
            stop.AddComponent<BoxCollider>().isTrigger = true;
            stop.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            stop.layer = 2;
            stop.AddComponent<StopIsolement>();
        }

        // Scroll buttons' calls bound to their announcer, so that a clone's buttons scroll the clone's list.
        static UnityAction Bound(Component a, string method) =>
            (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), a, typeof(Scenes).GetMethod(method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
        static void ScrollUp(Component a) => a.SendMessage("MoveScroolBar", 1);
        static void ScrollDown(Component a) => a.SendMessage("MoveScroolBar", -1);
    }
}
