using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ByteHacker.Tests {
    // Each test runs in a new game folder, with the settings and Game.IP set as StartGame sets them.
    public class CommandsTests : IDisposable {
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string root;

        public CommandsTests() {
            root = folder + "/Bin/Users/127.0.0.1";
            Directory.CreateDirectory(root + "/Documents");
            Directory.CreateDirectory(root + "/Bin");
            Directory.CreateDirectory(folder + "/Bin/Messages/Read");
            File.WriteAllText(root + "/URGENT-READ-ME.txt", "112.212.540.99");
            Environment.CurrentDirectory = folder;
            Game.IP = "127.0.0.1";
            Properties.Settings.Default.IP = Game.IP;
            Properties.Settings.Default.CurrentDirectory = root;
        }

        public void Dispose() {
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(folder, true);
        }

        static string Run(string command) {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try {
                Commands.Execute(command);
            } finally {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void WhoamiPrintsTheAccountName() {
            Assert.Equal(Environment.UserName + Environment.NewLine, Run("whoami"));
        }

        [Fact]
        public void CdEntersAFolderWhateverItsCase() {
            Run("cd BIN");
            Assert.Equal(root + "/Bin", Properties.Settings.Default.CurrentDirectory);
        }

        [Fact]
        public void ReadPrintsAFileWhateverItsCase() {
            Assert.Contains("112.212.540.99", Run("read URGENT-read-me.txt"));
        }

        [Fact]
        public void RmDeletesAFileWhateverItsCase() {
            Run("rm urgent-read-me.txt");
            Assert.False(File.Exists(root + "/URGENT-READ-ME.txt"));
        }

        [Fact]
        public void MoveTakesAFileIntoTheTargetFolder() {
            Run("move urgent-read-me.txt 127.0.0.1/documents");
            Assert.False(File.Exists(root + "/URGENT-READ-ME.txt"));
            Assert.Single(Directory.GetFiles(root + "/Documents"));
        }

        [Fact]
        public void ReadmsgPrintsTheMessageAndMarksItRead() {
            Game.CreateMessage("Local_Fireman", "OMG CAT");
            Assert.Equal("OMG CAT" + Environment.NewLine, Run("readmsg local_fireman"));
            Assert.Equal("true", File.ReadAllText(folder + "/Bin/Messages/Read/Local_Fireman.txt"));
        }
    }
}
