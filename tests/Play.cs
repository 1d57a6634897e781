using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A fresh game in its own folder, driven by the player's typed actions; what it printed is kept.
    public sealed class Play : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly string Root;
        public readonly Session Session;

        // The stand-in's Random is seeded differently on each launch: each test's game draws from its own fixed seed,
        // whatever ran before it.
        public Play(Action<string> prepare = null, int seed = 12345)
        {
            UnityEngine.Random.InitState(seed);
            Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            prepare?.Invoke(Root);
            Session = new Session(Root, Output);
            Session.Start();
        }

        public string Do(params string[] lines)
        {
            int from = Output.GetStringBuilder().Length;
            foreach (var l in lines) Session.Execute(l);
            return Output.ToString().Substring(from);
        }

        // A returning player in the main menu: settings, and global.pbvr (the game's own class) with these lessons done.
        public static Play AtMenu(int unlock = 1, string tutorials = "Cigarette,Moonshine", Action<string> prepare = null)
        {
            var play = new Play(root =>
            {
                Directory.CreateDirectory(Path.Combine(root, "config"));
                System.IO.File.WriteAllText(Path.Combine(root, "config/settings.truc"), "auto,1,1,True,False,0,0,0,0,0,0,1,auto");
                using (var f = System.IO.File.Create(Path.Combine(root, "config/global.pbvr")))
                    new BinaryFormatter().Serialize(f, new GlobalProgressionDataV2 { version = "1.5.11.0", lastPrisonUnlockedID = unlock, tutorialsDone = tutorials });
                prepare?.Invoke(root);
            });
            play.Do("wait 12");
            return play;
        }

        // A new game of prison id from the menu's pad (MenuManager.LoadLevel); prison 1 opens on its lessons, left by Skip.
        public string EnterPrison(int id) => Do("grab Bobby", "move Bobby Prison" + id, "wait 2", "drop", "wait 5") + (id == 1 ? Do("wait 5", "click ButtonSkip", "wait 3") : "");

        public string File(string relative) => Path.Combine(Root, relative);

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
