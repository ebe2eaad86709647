/*
 * Gives every test a throwaway game folder matching the local machine's start state, and points
 * the working directory, Settings.Default and Game at it. It also captures console output so
 * commands can be run and their printed text compared.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ByteHacker.Tests {
    // Each test runs in a new game folder, with the settings and Game.IP set as StartGame sets them.
    public abstract class GameFolder : IDisposable {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly string root;

        protected GameFolder() {
            root = folder + "/Bin/Users/127.0.0.1";
            Directory.CreateDirectory(root + "/Documents");
            Directory.CreateDirectory(root + "/Bin");
            Directory.CreateDirectory(folder + "/Bin/Users/112.212.540.99");
            Directory.CreateDirectory(folder + "/Bin/Messages/Read");
            File.WriteAllText(root + "/URGENT-READ-ME.txt", "112.212.540.99");
            // The game's Bin paths are resolved from the working directory, so this places them
            // inside folder.
            Environment.CurrentDirectory = folder;
            Game.IP = "127.0.0.1";
            Game.Botnet.Clear();
            Properties.Settings.Default.IP = Game.IP;
            Properties.Settings.Default.CurrentDirectory = root;
        }

        public void Dispose() {
            // Leaves the folder before deleting it, since a working directory can block its own
            // removal.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(folder, true);
        }

        // What the game prints while it runs, reading its lines from input.
        protected static string Capture(Action run, string input = "") {
            var output = new StringWriter();
            var console = Console.Out;
            var keyboard = Console.In;
            Console.SetOut(output);
            Console.SetIn(new StringReader(input));
            try {
                run();
            } finally {
                Console.SetOut(console);
                Console.SetIn(keyboard);
            }
            // Line endings become \n so expected strings match on every platform.
            return output.ToString().Replace(Environment.NewLine, "\n");
        }

        protected static string Run(string command) {
            return Capture(() => Commands.Execute(command));
        }
    }
}
