using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // Tutorial replay: the contraband items whose tutorial is done stand on the shelf (a padlock covers the
        // others); each dropped into the box is one tutorial; at maxObj the carrier loads prison1.
        static partial void BuildTutorialSelection(ref bool built)
        {
            Rig(Vector3.zero);
            Obj("FogManager").AddComponent<FogManager>();
            Obj("JailWall").AddComponent<JailWallManager>();
            MenuTabs();
            Obj("SelectionManager").AddComponent<TutorialSelectionManager>();

            var shelf = Obj("Shelf", new Vector3(0, 1f, 0.6f)).transform;
            var items = Obj("Items", shelf).AddComponent<TutorialSelectionItemManager>().transform;
            var padlocks = Obj("Cadenas", shelf).transform;
            string[] kinds = { "Cigarette", "Moonshine", "Tobacco", "Lighter" };
            for (int i = 0; i < kinds.Length; i++)
            {
                var pos = new Vector3(-0.45f + 0.3f * i, 0, 0);
                MenuProp(kinds[i], pos, items).AddComponent<Ressource>().Type = kinds[i];
                Obj("Padlock " + kinds[i], pos, padlocks).SetActive(false);
            }

            var box = Obj("TutorialBox", new Vector3(0, 0.9f, 0.3f));
            box.AddComponent<BoxCollider>().isTrigger = true;
            box.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.4f);
            var selection = box.AddComponent<TutorialSelectionBox>();
            selection.maxObj = 2;
            selection.particle = SelectParticle();

            // The carrier and the courier prison1 reads (a tutorial-only session, no save: OneShot).
            var carier = Obj("TutorialCarier").AddComponent<TutorialSelectionCarier>();
            carier.tutorials = "";
            carier.dataCourier = Obj("LoadingData", carier.transform);
            var data = carier.dataCourier.AddComponent<LoadingDataCourier>().data = BaseLevel(1);
            data.GameMode = "New,1,Tutorial,0";
            built = true;
        }
    }
}
