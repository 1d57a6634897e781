/*
 * Builds the sandbox selection scene in one pass: a rig at the origin, fog and jail-wall managers,
 * and a tab reader loaded with five resource tables. It adds starter packs made from item prefabs
 * and the selection and preloading managers. Then come a table of ten pickable props and a
 * cardboard box holding three slot displays and a start button. The box's SandboxCardboardBox
 * receives its particle, loading prefab, pool, slot transforms and start button. The built flag is
 * set true only after everything else has been created.
 */
using NewtonVR;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // Sandbox setup: three slots in a cardboard box (a starting resource, a prison token "Prison<N>", a clock
        // "Clock<days>"), then the start button (SandboxCardboardBox.StartSandBoxGame → prison<N>).
        static partial void BuildSandboxSelection(ref bool built)
        {
            Rig(Vector3.zero);
            Obj("FogManager").AddComponent<FogManager>();
            Obj("JailWall").AddComponent<JailWallManager>();
            var tabs = MenuTabs();
            var items = new PrisonContext();
            // Items whose bank is 'm' are skipped; every other item is built into the items
            // context, where the starter packs below look them up through items.Prefab.
            foreach (var (name, bank) in Items) if (bank != 'm') Item(items, name);
            // Pack names match the first three props' names; Erotic Letter lists Paper twice,
            // giving two papers and money.
            tabs.SandboxStarterPack = new[]
            {
                new StarterPack { Name = "Cigarette", objs = new[] { items.Prefab("Tobacco"), items.Prefab("Paper"), items.Prefab("Lighter") } },
                new StarterPack { Name = "Erotic Letter", objs = new[] { items.Prefab("Paper"), items.Prefab("Paper"), items.Prefab("Money") } },
                new StarterPack { Name = "Rope", objs = new[] { items.Prefab("Sugar"), items.Prefab("Spoon") } },
            };
            Obj("SelectionManager").AddComponent<TutorialSelectionManager>();
            var saves = Obj("PreloadingManager").AddComponent<PreloadingManager>();
            saves.OnlyPreloadGlobalScore = true;
            saves.GlobalScoreGoal = Data("tables/GlobalScoreGoal.txt");

            var table = Obj("Table", new Vector3(0, 0.8f, 0.3f)).transform;
            var box = Obj("CardboardBox", new Vector3(0, 0.9f, 0.8f));
            box.AddComponent<BoxCollider>().isTrigger = true;
            box.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.4f);
            var cardboard = box.AddComponent<SandboxCardboardBox>();
            cardboard.particle = SelectParticle();
            cardboard.LoadingDataPrefab = CourierPrefab();
            // The pool is a child of the box placed 5 m below it.
            cardboard.pool = Obj("InTheBox", new Vector3(0, -5, 0), box.transform).transform;
            // With a null parent, the position is in world space.
            var board = Obj("Board", new Vector3(0, 1.5f, 1), null).transform;
            // The order fixes each slot's index; index 2, Days, is filled by hand below.
            cardboard.positions = new[]
            {
                Slot("Resource", board, "Pick a starting resource", "Cigarette", "Erotic Letter", "Rope"),
                Slot("Prison", board, "Pick a prison", "Prison 1", "Prison 2", "Prison 3", "Prison 4"),
                Obj("Days", board).transform,
            };
            // The Days slot shows Pick a clock, plus a Chosen child holding a Days label; that
            // child is deactivated through the label's parent.
            Label("None", cardboard.positions[2], "Pick a clock");
            Label("Days", Obj("Chosen", cardboard.positions[2]).transform).transform.parent.gameObject.SetActive(false);
            cardboard.startButton = UIButton("StartButton", board, () => { }, "Start");

            // Props sit 0.2 m apart from x -0.9, so index 0 is at -0.9 and index 9 at 0.9; only
            // the first three get a Ressource.
            string[] props = { "Cigarette", "Erotic Letter", "Rope", "Prison1", "Prison2", "Prison3", "Prison4", "Clock5", "Clock10", "Clock20" };
            for (int i = 0; i < props.Length; i++)
            {
                var prop = MenuProp(props[i], new Vector3(-0.9f + 0.2f * i, 0.1f, 0), table);
                if (i < 3) prop.AddComponent<Ressource>().Type = props[i];
            }
            // Set last, so built is true only once the whole scene exists.
            built = true;
        }

        // A line per choice; the first (nothing chosen yet) shows.
        static Transform Slot(string name, Transform parent, params string[] lines)
        {
            var slot = Obj(name, parent).transform;
            // Lines are compared by value, so a later line equal to the first would also be shown.
            foreach (var l in lines) Label(l, slot, l).gameObject.AddComponent<Image>().gameObject.SetActive(l == lines[0]);
            return slot;
        }

        // The menus' tables reader: tab 0 is loaded by the scene's manager.
        static TabReader MenuTabs()
        {
            var tabs = Obj("TabReader").AddComponent<TabReader>();
            // Five tables are loaded, Resources0 through Resources4.
            tabs.RawTab = new TextAsset[5];
            for (int i = 0; i < 5; i++) tabs.RawTab[i] = Data("tables/Resources" + i + ".txt");
            // OldRawTab refers to the same array, not a copy, so a change to one array element
            // shows in both.
            tabs.OldRawTab = tabs.RawTab;
            // An empty array, not null, so code reading StarterPacks sees zero entries.
            tabs.StarterPacks = new StarterPack[0];
            return tabs;
        }

        // A prop the player takes and drops, put back where it was when left lying away (MenuObject).
        static GameObject MenuProp(string name, Vector3 localPosition, Transform parent)
        {
            var go = Obj(name, localPosition, parent);
            var body = go.AddComponent<Rigidbody>();
            // With gravity off, the body does not fall under physics.
            body.useGravity = false;
            go.AddComponent<BoxCollider>().size = Vector3.one * 0.08f;
            go.AddComponent<NVRInteractableItem>().Rigidbody = body;
            // A prop is put back once it lies 0.5 m or more from where it was.
            go.AddComponent<MenuObject>().respawnDistance = 0.5f;
            return go;
        }

        // The pooled puff (with its floating text) shown when a choice is taken.
        static GameObject SelectParticle()
        {
            var p = Prefab("SelectParticle");
            p.AddComponent<ParticleSystem>();
            var auto = p.AddComponent<AutoDestroy>();
            auto.ID = "SelectParticle";
            // The puff is destroyed one second after it appears.
            auto.timeBeforeDestroy = 1f;
            var text = Obj("Text", p.transform);
            // The curve is created with no keys.
            text.AddComponent<CameraLookAt>().Speed = new AnimationCurve();
            Label("Value", text.transform);
            return p;
        }
    }
}
