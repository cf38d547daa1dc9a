// Starts the game and plays it from standard input, one command a line (see README); each answer goes to stdout.
using System;

namespace Host
{
    static class Program
    {
        static void Main()
        {
            var stdout = Console.Out;
            Game game = Game.Start();
            stdout.Write(game.Show());
            string line;
            while (!game.Quit && (line = Console.ReadLine()) != null)
            {
                stdout.WriteLine("> " + line);
                stdout.Write(game.Run(line));
                stdout.Flush();
            }
        }
    }
}
