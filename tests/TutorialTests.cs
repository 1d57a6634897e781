using System.IO;
using System.Linq;
using Host;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static Play Enter(string mode, params string[] craft)
        {
            var play = new Play();
            play.Do("wait 30");
            var courier = UnityEngine.Object.Instantiate(Scenes.CourierPrefab());
            var data = courier.GetComponent<LoadingDataCourier>().data = Scenes.BaseLevel(1);
            data.GameMode = mode;
            data.Craft = data.Craft.Concat(craft).ToArray();
            LoadingManager.Instance.ChangeScene("prison1");
            return play;
        }

        static string Where() => string.Join("\n", UnityEngine.Object.FindObjectsOfType<Ressource>().Select(r => r.name + " " + r.Type + " " + r.transform.position + " tuto=" + r.tutorialResource))
            + "\nplayer " + GameSystemScript.Player.transform.position + " trig " + UnityEngine.Object.FindObjectOfType<TutorialManager>().transform.Find("TutorialScreen/Anim").GetComponent<UnityEngine.Animator>().LastTrigger
            + " text[" + UnityEngine.Object.FindObjectOfType<TutorialManager>().transform.Find("TutorialScreen/Steps/Text0").GetComponent<TMPro.TextMeshProUGUI>().text + "]\n";

        [Fact]
        public void Dev()
        {
            using var play = new Play();
            play.Do("wait 30");
            var carier = new UnityEngine.GameObject("TutorialCarier").AddComponent<TutorialSelectionCarier>();
            carier.tutorials = "";
            carier.dataCourier = new UnityEngine.GameObject("LoadingData");
            carier.dataCourier.transform.SetParent(carier.transform);
            var data = carier.dataCourier.AddComponent<LoadingDataCourier>().data = Scenes.BaseLevel(1);
            data.GameMode = "New,1,Tutorial,0";
            carier.AddTutorial("Cigarette");
            carier.AddTutorial("Moonshine");
            carier.Load();
            var o = play.Do("wait 5") + Where();
            o += play.Do("move right -0.2 41 1.2", "press grip", "move left 0 41 1.2", "press grip left", "move right 0 41 1.25", "wait 1") + Where();
            o += play.Do("release grip left", "move left 0 40.5 0", "move right 0.2 41 1.2", "wait 1") + Where();
            o += play.Do("release grip", "move right 0 41 0.3", "wait 8") + Where();
            o += play.Do("move right -0.2 41 1.2", "press grip", "move left 0 41 1.2", "press grip left", "move right 0 41 1.25", "wait 1", "move right 0 41 1.6", "wait 0.5", "move right 0 41 1.25", "wait 1") + Where();
            o += play.Do("release grip", "release grip left", "move right 0 41 0.3", "move left 0 41 0.3", "wait 6");
            o += "\n" + GuidanceManager.Instance.TutorialsDone + " saves:" + string.Join(",", Directory.GetFiles(play.File("saves")));
            File.WriteAllText("/tmp/i11/dev.txt", o);
        }
    }
}
