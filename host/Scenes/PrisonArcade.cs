using NewtonVR;
using UnityEngine;

namespace Host
{
    // What the lever's hinge joint does in the scene: the held handle turns the axe about its x axis toward the hand;
    // let go, the handle goes back to the axe's tip and the axe stays where it was left.
    public sealed class LeverHinge : MonoBehaviour
    {
        public NVRInteractableItem handle;

        void LateUpdate()
        {
            var tip = transform.parent.InverseTransformPoint(handle.transform.position) - transform.localPosition;
            if (handle.IsAttached) transform.localEulerAngles = new Vector3(Mathf.Clamp(Mathf.Atan2(tip.z, tip.y) * Mathf.Rad2Deg, -80f, 80f), 0, 0);
            else handle.transform.position = transform.position + transform.up * 0.3f;
        }
    }

    public static partial class Scenes
    {
        // The arcade corner of the cell (a StaticFurniture shown in arcade only): the restock lever, the selling box,
        // the timer and score boards; the sell particle carries the floating score.
        static partial void PrisonArcade(PrisonContext ctx)
        {
            var bank = Object.FindObjectOfType<ArcadeBank>();
            var station = Obj("ArcadeStation", ctx.Cell);
            var furniture = station.AddComponent<StaticFurniture>();
            furniture.arcade = true;
            furniture.Pos = new Vector3(0.8f, 0f, 0.85f);

            var box = Obj("ArcadeSellingBox", new Vector3(0, 1f, 0), station.transform);
            var trigger = box.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(0.4f, 0.3f, 0.4f);
            box.AddComponent<ArcadeSellingBox>().forceDeMultiplierDeRejet = 100f;

            var timer = Obj("ArcadeTimer", new Vector3(0, 2f, 0.2f), station.transform);
            timer.AddComponent<ArcadeTimer>();
            Label("Time", timer.transform);
            var board = Obj("ScoreBoard", new Vector3(-0.5f, 2f, 0.2f), station.transform);
            Label("Score", Obj("Panel", board.transform).transform).gameObject.AddComponent<ShowScore>();

            var lever = Obj("RestockLever", new Vector3(-0.5f, 1f, 0), station.transform);
            lever.AddComponent<PhysicalLever>().OnActivation.AddListener(bank.AskForStock);
            var axe = Obj("Axe", lever.transform);
            var handle = Obj("Handle", new Vector3(0, 0.3f, 0), lever.transform);
            handle.AddComponent<SphereCollider>().radius = 0.04f;
            var body = handle.AddComponent<Rigidbody>();
            body.isKinematic = true;
            handle.AddComponent<NVRInteractableItem>().Rigidbody = body;
            axe.AddComponent<LeverHinge>().handle = handle.GetComponent<NVRInteractableItem>();

            var sell = ctx.Prefab("SellParticle");
            sell.GetComponent<AutoDestroy>().timeBeforeDestroy = 1f;
            var floating = Obj("FloatingScore", sell.transform).AddComponent<CameraLookAt>();
            floating.Speed = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            floating.MaxHeight = 0.3f;
            floating.Event = "Sfx_Merch_Sell";
            Label("Text", floating.transform);
        }

        // The menu's AdaptativeArcadeCarier: the items the arcade hatch hands out for each tutorial done (its sub-banks),
        // the tutorial's ingredients and product, no extra tools.
        static void MenuArcade(AdaptativeArcadeCarier carier)
        {
            var items = new PrisonContext();
            GameObject[] Bank(params string[] names) => System.Array.ConvertAll(names, n => Item(items, n));
            carier.subBanks = new[]
            {
                new ArcadeSubBank { Name = "Cigarette", Tool = new ToolNeeded(), SubBank = Bank("Tobacco", "Paper", "Cigarette") },
                new ArcadeSubBank { Name = "Moonshine", Tool = new ToolNeeded(), SubBank = Bank("Sugar", "Moonshine") },
            };
        }
    }
}
