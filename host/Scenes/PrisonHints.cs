using Jalvafen;
using NewtonVR;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // Hints and the generic VR controls in the prison: the cell's walls (BlinkScript blanks the view when the head is
        // in one), furniture's hover hint (its OnHovering → HighlightMeuble.show, as wired on the prefab), the tablet's
        // tag and job hints (unless the dealer's part put them), Bobby's floating hint (StaticHint), the comfort tip
        // (StandingSensitiveAsset).
        static partial void PrisonHints(PrisonContext ctx)
        {
            foreach (var (x, z, w) in new[] { (1.6f, 0f, 0f), (-1.6f, 0f, 0f), (0f, 1.6f, 1f) })
                Obj("Wall", new Vector3(x, 1.25f, z), ctx.Cell, "Wall").AddComponent<BoxCollider>().size = new Vector3(w > 0 ? 3.4f : 0.2f, 2.5f, w > 0 ? 0.2f : 3.4f);
            foreach (var p in ctx.Prefabs.Values)
                if (p.GetComponent<HighlightMeuble>() != null)
                    p.GetComponent<NVRInteractableItem>().OnHovering.AddListener(p.GetComponent<HighlightMeuble>().show);

            var trade = Object.FindObjectOfType<DealerTradeScript>();
            if (trade.marcket.objectTag.GetComponent<ObjectTagHintManager>() == null) trade.marcket.objectTag.AddComponent<ObjectTagHintManager>();
            var window = Object.FindObjectOfType<DealerJobScript>().JobWindow;
            if (window.GetComponentInChildren<JobHintManager>(true) == null)
                foreach (var n in new[] { "Needs", "Rewards" }) Obj(n, window.transform).AddComponent<JobHintManager>();

            var bobby = ctx.Cell.Find("BobbyStand/Bobby").GetComponent<NVRInteractableItem>();
            var staticHint = Obj("BobbyHint", new Vector3(-1.2f, 1.3f, 1.2f), ctx.Cell).AddComponent<StaticHint>();
            staticHint.activeOnAttach = true;
            staticHint.linkedObj = bobby;
            Obj("Bubble", staticHint.transform).AddComponent<Animator>();
            Obj("ComfortTip", new Vector3(0, 1.5f, 1.2f), ctx.Cell).AddComponent<StandingSensitiveAsset>().disableAfterUse = true;
        }
    }
}
