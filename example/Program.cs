// The example host, playing Unity's part: reads commands from standard input, one a line.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Player player = new Player(Console.Out);
            player.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                player.Run(line);
        }
    }
}
