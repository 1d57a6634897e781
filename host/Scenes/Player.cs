using NewtonVR;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // What the player prefab carries in every scene besides the rig: the hint bubble by each hand (HintManager),
        // the head's collider that blanks the view inside a wall (BlinkScript), each hand's controller model for the
        // headset in use (PlateformSpecificAsset).
        static void PlayerExtras(NVRPlayer player)
        {
            var hints = player.gameObject.AddComponent<HintManager>();
            hints.LeftHint = HintBubble("LeftHint", player.transform);
            hints.RightHint = HintBubble("RightHint", player.transform);
            var head = player.Head.gameObject;
            head.AddComponent<SphereCollider>().radius = 0.12f;
            head.AddComponent<Rigidbody>().useGravity = false;
            head.AddComponent<BlinkScript>();
            foreach (var hand in player.Hands)
            {
                var model = Obj("Controller", hand.transform).AddComponent<PlateformSpecificAsset>();
                model.ViveAsset = Obj("Vive controller", model.transform);
                model.OcculusAsset = Obj("Oculus Touch", model.transform);
                model.MixedRealityAsset = Obj("Mixed Reality controller", model.transform);
                model.PS4Asset = Obj("PlayStation Move", model.transform);
                model.CosmosAsset = Obj("Cosmos controller", model.transform);
            }
        }

        static Hint HintBubble(string name, Transform player)
        {
            var go = Obj(name, player);
            var papa = Obj("Parent", go.transform);
            papa.AddComponent<Animator>();
            Label("TextSolo", papa.transform);
            Label("TextImg", papa.transform);
            return go.AddComponent<Hint>();
        }
    }
}
