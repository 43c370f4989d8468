using System;

namespace Host
{
    /// <summary>
    /// The start: boots the game as the Unity player would and reads one command a line from
    /// standard input until "quit" or the end of input. The data folder is ./save, or the
    /// GAME_DATA environment variable, or --data &lt;dir&gt;; --link &lt;url&gt; opens the app by a
    /// deep link.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? "save";
            string link = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") data = args[i + 1];
                if (args[i] == "--link") link = args[i + 1];
            }

            Game game = new Game(data, link);
            Console.Write(game.Report());

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(game.Run(line));

            game.Quit();
            return 0;
        }
    }
}
