using System.IO;
using Example;
using UnityEngine;
using Xunit;

// The game keeps static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays command lines through the example's own Player and returns what it printed.
    /// </summary>
    public static class Play
    {
        private static Player _Player;
        private static StringWriter _Output;

        /// <summary>
        /// Starts the game anew at the main menu and runs the lines.
        /// </summary>
        public static string Menu(params string[] lines)
        {
            Random.seed = 1;
            _Output = new StringWriter();
            _Player = new Player(_Output);
            _Player.Start();
            AudioSource.Played.Clear();
            Application.ExternalCalls.Clear();
            return More(lines);
        }

        /// <summary>
        /// Starts the game anew in the Game scene, zoomed in, and runs the lines.
        /// </summary>
        public static string Game(params string[] lines)
        {
            Menu("send MainMenu Play", "wait 0.1", "scroll 1", "show");
            return More(lines);
        }

        /// <summary>
        /// Runs more lines in the same game; returns only what they printed.
        /// </summary>
        public static string More(params string[] lines)
        {
            _Output.GetStringBuilder().Clear();
            foreach (string line in lines)
                _Player.Run(line);
            return _Output.ToString();
        }
    }
}
