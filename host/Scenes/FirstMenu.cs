/*
 * Builds the first-run menu: the rig, the shared menu managers from Menu, a standing hint, and a
 * Bobby pawn on a stand. The pawn carries BobbyFirstLaunch, which gets a two-second shake time,
 * the sprite's animator parameters and three particle systems.
 */
using NewtonVR;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // First run, after the comfort choice: hold Bobby with the secondary button until he poofs into prison 1.
        static partial void BuildFirstMenu(ref bool built)
        {
            built = true;
            Rig(Vector3.zero);
            Menu();
            var hint = Obj("StandingHint", new Vector3(0, 1.5f, 1));
            hint.AddComponent<FirstMenuStandingSensitiveAsset>();
            Label("Text", hint.transform, "Hold Bobby and press the thumb button");
            var stand = Obj("BobbyStand", new Vector3(0, 1.05f, 0.4f));
            var bobby = PionBobby(stand.transform);
            var first = bobby.AddComponent<BobbyFirstLaunch>();
            first.timeToShake = 2f;
            Obj("Sprite", bobby.transform).AddComponent<Animator>().DeclareParameters("Idle", "Fear", "Happy");
            // particules holds two systems in order, PoofFrom then PoofTo; particle is a third,
            // separate system. All three sit on the stand rather than on Bobby, so they stay put
            // when he is picked up.
            first.particules = new[] { Obj("PoofFrom", stand.transform).AddComponent<ParticleSystem>(), Obj("PoofTo", stand.transform).AddComponent<ParticleSystem>() };
            first.particle = Obj("Poof", stand.transform).AddComponent<ParticleSystem>();
        }
    }
}
