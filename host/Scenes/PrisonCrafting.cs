/*
 * Builds the prison cell's crafting setup on the shared PrisonContext. It registers one
 * CraftableObject per recipe state in ctx.Objects, gives the two raw ingredient prefabs a
 * MainCraftScript, and places the plant and lamp, the crate, the tap, bottle and oven streams, the
 * still, the trash, the rule book and the money cards under ctx.Cell or on prefabs. PrisonCrafting
 * is the entry point and calls each builder once, in a fixed order. Flows builds each stream
 * through the Stream and Flow helpers, and Machines builds the book's pages through Pages and
 * Page.
 */
using System.Collections.Generic;
using NewtonVR;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // In the cell (issue 6): the recipes and their steps, furniture box and lamp, the crate, the tap, bottle and oven,
    // the still (StepSkiper), the trash (TheAbsoluteDestroyer), the rule book, the money and skill-point cards.
    public static partial class Scenes
    {
        /// <summary>
        /// Shown as the grab hint on both raw ingredients, Tobacco and Sugar.
        /// </summary>
        const string NightHint = "Craft at night!";

        // ObjectDatabase.CraftableObjects: one entry per state, its steps "Kind,args…,next state" as MainCraftScript reads them
        // (the states the tutorials' lessons count: TobaccoPaper, Cigarette, SugarMix, Moonshine).
        static readonly (string name, string[] steps)[] Recipes =
        {
            ("Tobacco", new[] { "Collision,Paper,0.5,1,false,false,TobaccoPaper" }),           // hold the tobacco, touch it with paper
            ("TobaccoPaper", new[] { "Collision,Lighter,0.3,1,false,false,Cigarette" }),       // then with the lighter
            ("Cigarette", new string[0]),
            ("Sugar", new[] { "Collision,Spoon,0.5,1,false,false,SugarMix", "WIT,Water,1,SugarWater" }),   // the spoon, or the tap's stream
            ("SugarMix", new[] { "Collision,Spoon,0.5,1,false,false,Moonshine" }),
            ("SugarWater", new[] { "TurnAround,X,4,0.3,Spoon,Mash" }),                          // stir it with the spoon in the other hand
            ("Mash", new[] { "Wait,1,Moonshine" }),                                              // a day (or the still)
            ("Moonshine", new string[0]),
        };

        static partial void PrisonCrafting(PrisonContext ctx)
        {
            // Every hand of the rig gets a 5 cm trigger sphere, so the hand itself can overlap
            // crafting triggers.
            foreach (var hand in ctx.Rig.Hands)
            {
                var touch = hand.gameObject.AddComponent<SphereCollider>();   // NewtonVR's hand trigger (two-handed steps)
                touch.radius = 0.05f;
                touch.isTrigger = true;
            }
            Craftables(ctx);
            // The floor box is 0.1 thick and centred at y -0.05, so its top lies at y 0. Its
            // "Floor" tag is the surface the plant's Meuble snaps to in FurnitureParts.
            Obj("Floor", new Vector3(0, -0.05f, 0), ctx.Cell, "Floor").AddComponent<BoxCollider>().size = new Vector3(3, 0.1f, 3);
            FurnitureParts(ctx);
            Crate(ctx);
            Flows(ctx);
            Machines(ctx);
            Cards(ctx);
        }

        /// <summary>
        /// For each of the eight Recipes states, builds a "&lt;name&gt;Model" prefab, for example
        /// "TobaccoModel", tagged with the same SpawnableObject ID. It also adds a CraftableObject
        /// whose Name and Type are both the state name, with two empty feedback strings and two
        /// null particle slots. The finished list replaces ctx.Objects.CraftableObjects as a whole.
        /// </summary>
        static void Craftables(PrisonContext ctx)
        {
            var list = new List<CraftableObject>();
            var crafting = new List<IconAndObject>();
            foreach (var (name, steps) in Recipes)
            {
                var model = Prefab(name + "Model");
                model.AddComponent<SpawnableObject>().ID = name + "Model";
                list.Add(new CraftableObject { Name = name, Type = name, Sprite = model, Collider = Vector3.one * 0.1f,
                    Steps = steps, Feedback = new[] { "", "" }, ParticleFeedback = new GameObject[2] });
            }
            ctx.Objects.CraftableObjects = list.ToArray();
            // Only Tobacco and Sugar get a MainCraftScript. Its ActualObject child has the same
            // name and SpawnableObject ID as the model built above, for example "SugarModel".
            foreach (var ingredient in new[] { "Tobacco", "Sugar" })
            {
                var p = ctx.Prefab(ingredient);
                p.AddComponent<HighlightManager>();
                var mcs = p.AddComponent<MainCraftScript>();
                mcs.Type = ingredient;
                mcs.ActualObject = Obj(ingredient + "Model", p.transform);
                mcs.ActualObject.AddComponent<SpawnableObject>().ID = ingredient + "Model";
                p.GetComponent<NVRInteractableItem>().HintTxt = NightHint;
                p.GetComponent<NVRInteractableItem>().anim = HintAnim.Grab;
            }
            // The unfinished forms (CraftingBank) are the ingredient's object at a later step.
            foreach (var (form, ingredient) in new[] { ("TobaccoPaper", "Tobacco"), ("SugarMix", "Sugar"), ("SugarWater", "Sugar"), ("Mash", "Sugar") })
                crafting.Add(new IconAndObject { Name = form, Object = ctx.Prefab(ingredient) });
            // CraftingBank keeps the tuple order: TobaccoPaper, SugarMix, SugarWater, Mash. The
            // last three all point at the Sugar prefab.
            ctx.Objects.CraftingBank = crafting.ToArray();
        }

        // The placing and packing wiring of the Plant, its lamp, and a new campaign game's furniture box that holds a second one.
        static void FurnitureParts(PrisonContext ctx)
        {
            var plant = ctx.Prefab("Plant");
            var m = plant.GetComponent<Meuble>();
            m.TagToSnap = "Floor";
            // Grabbing the plant calls UnSnap, which frees it from the floor while it is held.
            plant.GetComponent<NVRInteractableItem>().OnBeginInteraction.AddListener(m.UnSnap);
            var lamp = Obj("Lamp", new Vector3(0, 0.6f, 0), plant.transform);
            var light = Obj("Sprite", lamp.transform);
            light.AddComponent<Light>();
            // The lamp's light child starts inactive. The switch button's click calls
            // LampLightBehavior.Trigger.
            light.SetActive(false);
            var sw = lamp.AddComponent<LampLightBehavior>();
            Obj("LampSwitch", lamp.transform).AddComponent<Button>().onClick.AddListener(sw.Trigger);

            // The null test comes first, so the || short-circuit stops before newSave or GameMode
            // is read on a missing Sent.
            var sent = ctx.Sent;
            if (sent == null || !sent.newSave || !sent.GameMode.StartsWith("New")) return;   // a loaded game, sandbox or arcade brings no box
            var box = Obj("PlantBox", new Vector3(0.8f, 0.4f, 0.8f), ctx.Cell);
            var body = box.AddComponent<Rigidbody>();
            box.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.3f);
            box.AddComponent<NVRInteractableItem>().Rigidbody = body;
            box.AddComponent<SpawnableObject>().ID = "PlantBox";
            // The box carries the plant prefab as the furniture it spawns. It sits at (0.8, 0.4,
            // 0.8) in the cell and is saved under the ID "PlantBox".
            box.AddComponent<BoiteAMeuble>().MeubletoSpawn = plant;
        }

        // A crate (BoxScript): the count label, the icon, the top's highlight and the zone above it that takes items in.
        static void Crate(PrisonContext ctx)
        {
            var p = ctx.Prefab("Container");
            p.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.4f);
            var box = p.AddComponent<BoxScript>();
            // The overlap size is set separately from the 0.4 × 0.3 × 0.4 collider set just above.
            box.sizeOverlap = new Vector3(0.2f, 0.07f, 0.2f);
            Obj("Trigger", new Vector3(0, 0.43f, 0), p.transform);
            Obj("HighlightTop", new Vector3(0, 0.15f, 0), p.transform);
            var mat = Obj("Mat", p.transform).AddComponent<BoxMatChange>();
            mat.mats = new[] { new Texture { name = "Crate1" }, new Texture { name = "Crate2" } };
            Obj("Sprite", mat.transform).AddComponent<MeshRenderer>();
            // The face sits at z -0.21, just past the collider's front half-depth of 0.2. This
            // puts the icon and count label 1 cm in front of the crate.
            var face = Obj("Face", new Vector3(0, 0, -0.21f), p.transform);
            Obj("Icon", face.transform).AddComponent<Image>();
            Label("Count", face.transform);
        }

        // The tap (StaticFurniture placing its handle), the bottle and the oven: each one's stream is a trigger that crafting reads.
        static void Flows(PrisonContext ctx)
        {
            var tap = Obj("Tap", ctx.Cell);
            var fixedTap = tap.AddComponent<StaticFurniture>();
            fixedTap.Pos = new Vector3(0.5f, 0.5f, 0.95f);
            fixedTap.type = FurnitureType.Robinet;
            var handle = Obj("TapHandle", new Vector3(0, 0.1f, -0.05f), tap.transform);
            handle.AddComponent<BoxCollider>().size = Vector3.one * 0.06f;
            var hb = handle.AddComponent<Rigidbody>();
            hb.isKinematic = true;
            // The handle is kinematic and constrained, so it only moves through NewtonVR's
            // constrained interaction.
            handle.AddComponent<NVRConstrainedItem>().Rigidbody = hb;
            fixedTap.JoinedObject = new[] { handle };
            // A twist on the handle drives the "Water" stream. Its Ressource Type "Water" is the
            // name the Sugar recipe's "WIT,Water,1,SugarWater" step refers to.
            Flow(handle, actionType.twist, Stream("Water", new Vector3(0, -0.3f, -0.12f), tap.transform, new Vector3(0.08f, 0.3f, 0.08f)));

            var bottle = Obj("Bottle", new Vector3(-1f, 1f, -0.6f), ctx.Cell);
            var bb = bottle.AddComponent<Rigidbody>();
            bottle.AddComponent<BoxCollider>().size = new Vector3(0.08f, 0.25f, 0.08f);
            bottle.AddComponent<NVRInteractableItem>().Rigidbody = bb;
            // Shaking the bottle drives a 5 cm "Drip" stream that sits 0.15 above the bottle's
            // centre.
            Flow(bottle, actionType.shake, Stream("Drip", new Vector3(0, 0.15f, 0), bottle.transform, Vector3.one * 0.05f));

            var oven = Obj("Oven", new Vector3(1.1f, 0.5f, 0.9f), ctx.Cell);
            oven.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            var ovenFlow = Flow(oven, actionType.button, Stream("Heat", new Vector3(0, 0.35f, 0), oven.transform, new Vector3(0.3f, 0.2f, 0.3f)));
            ovenFlow.mesh = Obj("Glow", oven.transform).AddComponent<MeshRenderer>();
            var light = oven.AddComponent<OvenLightFeedBack>();
            light.flow = ovenFlow;
            light.model = oven.AddComponent<MeshRenderer>();
            light.halo = Obj("Halo", oven.transform).AddComponent<MeshRenderer>();
            light.halo.gameObject.SetActive(false);
            // The textures are listed in the order OvenOff, then OvenOn.
            light.textures = new[] { new Texture2D(1, 1) { name = "OvenOff" }, new Texture2D(1, 1) { name = "OvenOn" } };
            // The oven's flow is started from this button's click, not from a grab.
            Obj("OvenButton", new Vector3(0.2f, 0.2f, -0.26f), oven.transform).AddComponent<Button>().onClick.AddListener(ovenFlow.ButtonPressed);

            var counter = Obj("ArcadeCounter", ctx.Cell).AddComponent<StaticFurniture>();   // an arcade-only piece
            counter.arcade = true;
            counter.Pos = new Vector3(0.1f, 0, 0.1f);
        }

        static GameObject Stream(string type, Vector3 pos, Transform parent, Vector3 size)
        {
            // The object's name and its Ressource Type are both taken from type. This is how
            // recipe steps can name a stream, as in "Water".
            var go = Obj(type, pos, parent);
            var col = go.AddComponent<BoxCollider>();
            col.isTrigger = true;
            col.size = size;
            // The kinematic body keeps physics from moving the trigger, so it stays where its
            // parent puts it.
            go.AddComponent<Rigidbody>().isKinematic = true;
            var r = go.AddComponent<Ressource>();
            r.Type = type;
            r.seedOverrided = true;   // a stream has no colour: it draws no seed
            Obj("Particles", go.transform).AddComponent<ParticleSystem>();
            return go;
        }

        /// <summary>
        /// The sound event names are built from the action enum's name. For example, twist gives
        /// "Play_Sfx_Flow_twist" and "Stop_Sfx_Flow_twist".
        /// </summary>
        static RessourceFlow Flow(GameObject go, actionType action, GameObject stream)
        {
            var f = go.AddComponent<RessourceFlow>();
            f.Action = action;
            f.flow = stream;
            f.FlowBeginSound = "Play_Sfx_Flow_" + action;
            f.FlowEndSound = "Stop_Sfx_Flow_" + action;
            return f;
        }

        // The still that finishes the waiting step, the trash, and the rule book.
        static void Machines(PrisonContext ctx)
        {
            var still = Obj("Still", new Vector3(-1.1f, 0.5f, -0.2f), ctx.Cell);
            var sc = still.AddComponent<BoxCollider>();
            sc.isTrigger = true;
            sc.size = Vector3.one * 0.3f;
            // An "Exit" child is placed 0.4 to the still's side.
            Obj("Exit", new Vector3(0.4f, 0, 0), still.transform);
            var skip = still.AddComponent<StepSkiper>();
            // stepToChange and targetStep are parallel arrays. Index 0 turns Mash into Moonshine
            // after a Timer of 2, the same result the Mash recipe's Wait step reaches.
            skip.stepToChange = new[] { "Mash" };
            skip.targetStep = new[] { "Moonshine" };
            skip.Timer = 2f;

            var trash = Obj("Trash", new Vector3(1.1f, 0.3f, -0.3f), ctx.Cell);
            var tc = trash.AddComponent<BoxCollider>();
            tc.isTrigger = true;
            tc.size = Vector3.one * 0.3f;
            // The trash's trigger is 0.3 on each side, with a destroyTime of 3.
            trash.AddComponent<TheAbsoluteDestroyer>().destroyTime = 3f;

            var book = Obj("RuleBook", new Vector3(-0.8f, 1f, 0.3f), ctx.Cell);
            var bc = book.AddComponent<BoxCollider>();
            bc.isTrigger = true;
            bc.size = new Vector3(0.3f, 0.1f, 0.4f);
            var rules = book.AddComponent<RuleBookScript>();
            rules.matPage1 = Pages("RulesLeft");
            rules.matPage2 = Pages("RulesRight");
            rules.page1 = Page("Page1", book.transform);
            rules.page2 = Page("Page2", book.transform);
            // paternValue holds three entries, and Pages builds three materials per page, for
            // example "RulesLeft1" to "RulesLeft3".
            rules.paternValue = new[] { -0.8f, 0f, 0.8f };
            rules.precision = 0.25f;
        }

        static Material[] Pages(string name) => new[] { new Material { name = name + "1" }, new Material { name = name + "2" }, new Material { name = name + "3" } };

        static MeshRenderer Page(string name, Transform book)
        {
            var r = Obj(name, book).AddComponent<MeshRenderer>();
            // Each page starts with the shared materials Cover and Blank.
            r.sharedMaterials = new[] { new Material { name = "Cover" }, new Material { name = "Blank" } };
            return r;
        }

        // Money stacks and skill-point cards show their value and spray a coin when a hand hits them.
        static void Cards(PrisonContext ctx)
        {
            // The coin is built with the static Prefab and then stored in ctx.Prefabs under
            // "MoneyCoin". The money stack and the skill-point card both get this same coin object
            // as their particle.
            var coin = Prefab("MoneyCoin");
            coin.AddComponent<MoneyParticule>().ID = "MoneyCoin";
            ctx.Prefabs["MoneyCoin"] = coin;
            coin.AddComponent<Rigidbody>();
            var money = ctx.Prefab("Money");
            Label("Value", money.transform);
            money.AddComponent<MoneyGraph>().particle = coin;
            var card = ctx.Prefab("Skillpoint");
            Label("Value", card.transform);
            card.AddComponent<SkillCardNumbers>().particle = coin;
        }
    }
}
