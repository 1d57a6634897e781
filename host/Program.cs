using System;
using System.IO;

namespace Host
{
    // Starts the game: `dotnet run --project host -- [--root DIR] [--headset MODEL]`, then one player action a line on standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string root = Path.GetFullPath("run");
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--root") root = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--headset") UnityEngine.XR.XRDevice.model = args[i + 1];
            var session = new Session(root, Console.Out);
            session.Start();
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                session.Execute(line);
            }
            return 0;
        }
    }
}
