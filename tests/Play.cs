using System;
using System.IO;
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

        // The stand-in's Random is seeded differently on each launch: the tests keep the draws of one fixed seed, set
        // once before any test runs (a test may reseed it before its own Play).
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void FixedDraws() => UnityEngine.Random.InitState(12345);

        public Play(Action<string> prepare = null)
        {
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

        public string File(string relative) => Path.Combine(Root, relative);

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
