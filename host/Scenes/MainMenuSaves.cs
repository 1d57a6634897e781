using NewtonVR;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // The main menu's saves desk: PreloadingManager lays one folder per save file above the desk (its prefab is
        // made grabbable here); the stamp (tagged "Loader") loads the folder it touches; the shredder deletes the
        // folder dropped in once its button is pressed. Called by the main menu's builder with its PreloadingManager.
        static partial void MainMenuSaves(PreloadingManager saves);

        static partial void MainMenuSaves(PreloadingManager saves)
        {
            var desk = saves.basicDesk.transform;
            var folder = saves.physicalFilePrefab;
            var dummy = Object.Instantiate(folder, new Vector3(0.9f, 1f, -0.3f) + desk.position, Quaternion.identity);
            var mark = Prefab("StampMark");
            Label("Mark", mark.transform, "LOADED");
            folder.GetComponent<PhysicalSaveLoader>().loadSprite = mark;
            var body = folder.AddComponent<Rigidbody>();
            body.useGravity = false;
            folder.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.04f, 0.22f);
            folder.AddComponent<NVRInteractableItem>().Rigidbody = body;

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
            dummy.name = "ShreddedFile";
            dummy.transform.SetParent(shredder.transform, true);
            var destroyer = shredder.AddComponent<SaveDestroyer>();
            destroyer.dummyFile = dummy.GetComponent<PhysicalSaveLoader>();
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
    }
}
