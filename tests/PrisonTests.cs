using System.IO;
using Host;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class PrisonTests
    {
        readonly ITestOutputHelper log;
        public PrisonTests(ITestOutputHelper log) { this.log = log; }

        [Fact]
        public void Scratch()
        {
            using var play = new Play();
            play.Do("wait 30");
            Scenes.EnterPrison(1);
            var o = play.Do("wait 5", "look", "wait 8", "grab Clock", "look Clock", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "click okAnnouncer", "look GameStartAnnouncer(Clone)",
                "grab Tobacco(Clone)", "move Tobacco(Clone) BobbySellingBox", "drop", "grab Bobby", "move Bobby BobbySellingBox", "drop", "wait 3", "look", "click startButton", "wait 12", "look", "grab Clock", "wait 5", "look", "wait 12", "look");
            File.WriteAllText("/tmp/i4/out.txt", play.Output.ToString() + string.Join("\n", Directory.GetFiles(play.Root, "*", SearchOption.AllDirectories)));
        }
    }
}
