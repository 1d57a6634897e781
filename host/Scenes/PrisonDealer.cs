/*
 * Builds the dealer's scene objects in one pass and wires them into the TraderMaster,
 * DealerTradeScript and DealerJobScript that sit together on the tablet. It creates a kinematic
 * trigger hand on the dealer prefab and a kinematic trigger box beside the cell, then makes a
 * Screen root holding three panels. Parts that those scripts already reference are reparented
 * under the new panels, so each script keeps its fields while the layout changes. The panels must
 * exist before anything is moved into them and before the buttons are added at the end.
 */
using Jalvafen;
using NewtonVR;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The dealer's part of the prison: his hand, the box he takes goods in, and the tablet's screens
    // (Jobs, Trade, NewTier) as TraderMaster's menu, with the tags' and job windows' hints and the tier gifts.
    public static partial class Scenes
    {
        static partial void PrisonDealer(PrisonContext ctx)
        {
            // The hand the player touches or grabs to open the deal.
            var hand = Obj("DealerHand", ctx.Prefab("Dealer").transform.Find("HandPivot"));
            // Unity raises trigger events only when one of the two colliders has a rigidbody;
            // making it kinematic keeps the hand fixed to its pivot instead of falling.
            hand.AddComponent<Rigidbody>().isKinematic = true;
            var handBox = hand.AddComponent<BoxCollider>();
            handBox.isTrigger = true;
            handBox.size = Vector3.one * 0.15f;
            hand.AddComponent<DealerHandTrigger>();

            // The three scripts are read from the object of the first TraderMaster found, so they
            // must all sit on that one tablet object.
            var tablet = Object.FindObjectOfType<TraderMaster>().gameObject;
            var trade = tablet.GetComponent<DealerTradeScript>();
            var jobs = tablet.GetComponent<DealerJobScript>();
            var master = tablet.GetComponent<TraderMaster>();
            // This is a world position, not one relative to the dealer or the cell.
            var box = Obj("SellingBox", new Vector3(0.5f, 1f, -1.4f));
            box.AddComponent<Rigidbody>().isKinematic = true;
            var trigger = box.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(0.4f, 0.2f, 0.4f);
            box.AddComponent<DealerSellingBox>().forceDeMultiplierDeRejet = 100f;
            // The box's own animator is handed to master, which keeps the reference.
            master.boxAnim = box.AddComponent<Animator>();
            master.background.color = Color.white;

            // The screens (MenusMaster shows the first at load): Trade, Jobs and the new tier window.
            var screen = Obj("Screen", tablet.transform);
            // The single Menu entry has Screen as its root, so the three panels below are all
            // children of that one entry.
            master.menus = new[] { new Jalvafen.Menu { root = screen } };
            var tradeMenu = Obj("TradeMenu", screen.transform);
            tradeMenu.AddComponent<TradePanel>();
            var jobsMenu = Obj("JobsMenu", screen.transform).AddComponent<JobsPanel>();
            var tierMenu = Obj("NewTierMenu", screen.transform);
            tierMenu.AddComponent<SubMenu>();

            trade.marcket.name = "Marcket";
            trade.playerStuff.name = "YourStuff";
            // marcket and basket name each other as targets; playerStuff gets no target here.
            trade.marcket.target = trade.basket;
            trade.basket.target = trade.marcket;
            trade.marcket.tradeScript = trade;
            // The balance texts' parents are moved rather than the texts, so each label travels
            // with its frame; passing false keeps every part's local layout under the new parent.
            foreach (var part in new Component[] { trade.marcket, trade.playerStuff, trade.basket, trade.balanceText.transform.parent, trade.skillBalanceText.transform.parent })
                part.transform.SetParent(tradeMenu.transform, false);
            var tag = trade.marcket.objectTag;
            // This listener is added at runtime, linking the tag's Button to its ObjectTag's
            // OnClick.
            tag.GetComponent<Button>().onClick.AddListener(tag.GetComponent<ObjectTag>().OnClick);
            tag.AddComponent<ObjectTagHintManager>();

            // The jobs panel gets its own YourStuff container, separate from the trade one, built
            // with the same object tag.
            jobsMenu.playerStuff = Container<PlayerStuffContainer>("YourStuff", jobsMenu.transform, tag);
            jobs.jobsPanel = jobsMenu;
            // Passing true also finds the rep bar when its object is inactive.
            var rep = tablet.GetComponentInChildren<RepBarWrapper>(true);
            Obj("RepParticles", rep.transform).AddComponent<ParticleSystem>();
            foreach (var part in new[] { jobs.jobContent.transform, rep.transform, jobs.tierWrapper.transform })
                part.SetParent(jobsMenu.transform, false);
            var window = jobs.JobWindow.GetComponent<JobWindow>();
            window.normalColor = Color.white;
            window.finalJobColor = Color.yellow;
            Obj("Needs", window.transform).AddComponent<JobHintManager>();
            Obj("Rewards", window.transform).AddComponent<JobHintManager>();
            var tiers = jobs.tierWrapper;
            // Two tier tags are made, named Tier1 and Tier2 because of the i + 1, each with a
            // Filled image.
            tiers.tierTag = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                tiers.tierTag[i] = Obj("Tier" + (i + 1), tiers.transform);
                Obj("Filled", tiers.tierTag[i].transform).AddComponent<Image>();
            }

            jobs.NewTierTxt = Label("NewTierText", tierMenu.transform);
            jobs.repRewardAnchors = new Transform[6];
            // Anchors sit 0.2 m apart: i = 0 gives x -0.5 and i = 5 gives x 0.5, at height 1.6 and
            // the selling box's z of -1.4.
            for (int i = 0; i < 6; i++) jobs.repRewardAnchors[i] = Obj("GiftAnchor" + i, new Vector3(-0.5f + 0.2f * i, 1.6f, -1.4f)).transform;
            var gift = jobs.repRewardTemplate = Prefab("Gift");
            gift.AddComponent<Rigidbody>();
            var giftBox = gift.AddComponent<BoxCollider>();
            giftBox.isTrigger = true;
            giftBox.size = Vector3.one * 0.15f;
            Obj("Icon", gift.transform).AddComponent<Image>();
            Label("Text", gift.transform);
            Obj("New", gift.transform);
            gift.AddComponent<GiftBehavior>().ID = "Gift";
            var halo = jobs.Halo = Prefab("Halo");
            halo.AddComponent<Klak.Motion.BrownianMotion>();
            Obj("Particles", halo.transform).AddComponent<ParticleSystem>();
            halo.AddComponent<HaloScript>().ID = "Halo";

            // Substring(4) drops the four-character nav- or act- prefix, so act-Leave is labelled
            // Leave; the click handlers are empty lambdas.
            foreach (var (menu, buttons) in new[] { (jobsMenu.transform, new[] { "nav-Trade", "act-Leave" }),
                (tradeMenu.transform, new[] { "nav-Jobs", "act-Buy", "act-Leave" }) })
                foreach (var b in buttons) UIButton(b, menu, () => { }, b.Substring(4));
        }
    }
}
