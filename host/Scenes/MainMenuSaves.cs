using NewtonVR;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // The main menu's saves desk: PreloadingManager lays one folder per save file above the desk; the stamp
        // (tagged "Loader") loads the folder it touches; the shredder deletes the folder dropped in once its button
        // is pressed. Called by the main menu's builder with its PreloadingManager.
        static partial void MainMenuSaves(PreloadingManager saves);

        static partial void MainMenuSaves(PreloadingManager saves)
        {
            var jobs = saves.gameObject.AddComponent<JobReader>();
            jobs.RawTab = new TextAsset[5];
            for (int i = 0; i < 5; i++) jobs.RawTab[i] = Data("tables/Jobs" + i + ".txt");
            jobs.OldRawTab = jobs.RawTab;
            var desk = saves.basicDesk.transform;

            var folder = Prefab("SaveFolder");
            PhysicalFile(folder);
            var body = folder.AddComponent<Rigidbody>();
            body.useGravity = false;
            folder.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.04f, 0.22f);
            folder.AddComponent<NVRInteractableItem>().Rigidbody = body;
            saves.physicalFilePrefab = folder;

            var stamp = Obj("Stamp", new Vector3(-0.3f, 1f, -0.2f), desk, "Loader");
            var stampBody = stamp.AddComponent<Rigidbody>();
            stampBody.useGravity = false;
            var face = stamp.AddComponent<BoxCollider>();
            face.size = Vector3.one * 0.06f;
            face.isTrigger = true;
            stamp.AddComponent<NVRInteractableItem>().Rigidbody = stampBody;

            var shredder = Obj("Shredder", new Vector3(0.9f, 0.8f, -0.3f), desk);
            shredder.AddComponent<BoxCollider>().isTrigger = true;
            shredder.GetComponent<BoxCollider>().size = new Vector3(0.35f, 0.3f, 0.35f);
            shredder.AddComponent<Animator>().DeclareParameters("Reset", "Set", "Destroy");
            shredder.AddComponent<HighlightManager>();
            Obj("Graph", shredder.transform);
            Obj("Particles", shredder.transform).AddComponent<ParticleSystem>();
            var dummy = Obj("ShreddedFile", new Vector3(0, 0.2f, 0), shredder.transform);
            var destroyer = shredder.AddComponent<SaveDestroyer>();
            destroyer.dummyFile = PhysicalFile(dummy);
            destroyer.MovementRange = 0.01f;
            destroyer.AngleRange = 2f;

            // The shredder's button: pressed by a hand, its part moves in and OnPress fires.
            var button = Obj("ShredderButton", new Vector3(0.3f, 0.1f, 0), shredder.transform);
            var part = Obj("Push", button.transform);
            part.AddComponent<Rigidbody>().useGravity = false;
            part.AddComponent<BoxCollider>().size = Vector3.one * 0.05f;
            var press = button.AddComponent<PhysicalButton>();
            press.MaxDistance = 0.02f;
            press.DistanceToPress = 0.015f;
            press.OnPress.AddListener(destroyer.LaunchDelete);
            press.OnPress.AddListener(destroyer.buttonFeedback);
        }

        // What a save folder shows: date, convict name, days, cash, prison and its picture, the tier stars (campaign)
        // or the "X<tier>" tracker (sandbox).
        static PhysicalSaveLoader PhysicalFile(GameObject go)
        {
            var file = go.AddComponent<PhysicalSaveLoader>();
            var page = Obj("Page", go.transform).transform;
            file.dateTimeData = Label("Date", page);
            file.convictNameData = Label("Convict", page);
            file.daysPassedData = Label("Days", page);
            file.cashData = Label("Cash", page);
            file.GameType = Label("Prison", page);
            file.PrisonImage = Obj("Picture", page).AddComponent<Image>();
            file.prisonSprites = new Sprite[4];
            for (int i = 0; i < 4; i++) file.prisonSprites[i] = new Sprite { name = "prison" + (i + 1) };
            file.superTierTracker = Label("Tier", Obj("SuperTier", page).transform);
            file.superTierTracker.transform.parent.gameObject.SetActive(false);
            var tiers = Obj("Tiers", page).transform;
            file.tierTrackers = new TierTrackerWrapper[5];
            for (int i = 0; i < 5; i++)
            {
                var star = file.tierTrackers[i] = Obj("Star" + (i + 1), tiers).AddComponent<TierTrackerWrapper>();
                star.filled = Obj("Filled", star.transform).AddComponent<Image>();
                star.filled.gameObject.SetActive(false);
            }
            var mark = Prefab("StampMark");
            Label("Mark", mark.transform, "LOADED");
            file.loadSprite = mark;
            return file;
        }
    }
}
