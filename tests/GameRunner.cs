using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dungeon_Dive.Tests {
    /// <summary>
    /// Runs Game1 as Program does, with the given input lines as standard input. An Action among
    /// the lines runs between them, where it can look at the frames printed so far.
    /// </summary>
    class GameRunner : TextReader {

        /// <summary>
        /// Start New Game from the main menu.
        /// </summary>
        public static readonly string[] NewGame = { "Down", "", "Enter", "" };

        readonly Queue<object> input = new Queue<object>();
        readonly StringWriter output = new StringWriter();

        public Game1 Game { get; } = new Game1();

        public Level Level {
            get { return ((Console)Game.Services.GetService(typeof(Console))).Level; }
        }

        /// <summary>
        /// The last frame printed so far.
        /// </summary>
        public string Frame {
            get {
                string text = output.ToString();
                return text.Substring(text.LastIndexOf("frame "));
            }
        }

        /// <summary>
        /// A new game in the test's output folder, with no save or progress left by another test.
        /// </summary>
        public GameRunner(bool keepSaves = false) {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            if (!keepSaves && Directory.Exists("XML")) Directory.Delete("XML", true);
        }

        public GameRunner Run(params object[] lines) {
            foreach (object line in lines) input.Enqueue(line);
            TextReader oldIn = System.Console.In;
            TextWriter oldOut = System.Console.Out;
            System.Console.SetIn(this);
            System.Console.SetOut(output);
            try {
                Game.Run();
            }
            finally {
                System.Console.SetIn(oldIn);
                System.Console.SetOut(oldOut);
            }
            return this;
        }

        public override string ReadLine() {
            while (input.Count > 0) {
                object next = input.Dequeue();
                Action action = next as Action;
                if (action == null) return (string)next;
                action();
            }
            return null;
        }

        /// <summary>
        /// The lines that type the text key by key into the console, then Enter.
        /// </summary>
        public static string[] Type(string text) {
            List<string> lines = new List<string>();
            foreach (char c in text.ToUpper()) {
                if (char.IsDigit(c)) lines.Add("D" + c);
                else if (c == '.') lines.Add("OemPeriod");
                else if (c == ' ') lines.Add("Space");
                else lines.Add(c.ToString());
                lines.Add("");
            }
            lines.Add("Enter");
            lines.Add("");
            return lines.ToArray();
        }

        public static object Do(Action action) {
            return action;
        }

        public static object[] Lines(params object[] groups) {
            return groups.SelectMany(g => g as string[] ?? new object[] { g }).ToArray();
        }
    }
}
