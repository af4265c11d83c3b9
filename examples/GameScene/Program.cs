// The start: builds the game scene as Unity would load it and runs commands read from standard
// input, one a line, printing a status line after each. Optional argument: the PlayerPrefs file.
using System;
using System.IO;

namespace GameSceneExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.prefs");
            Console.WriteLine("GameScene example - player data: " + prefs);
            Console.WriteLine(Runner.Usage);
            var runner = new Runner();
            Console.WriteLine(runner.Start(prefs));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(runner.Execute(line));
                if (runner.Quit) break;
            }
            return 0;
        }
    }
}
