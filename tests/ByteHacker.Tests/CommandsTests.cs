using System;
using System.IO;
using Xunit;

namespace ByteHacker.Tests {
    public class CommandsTests : GameFolder {
        [Fact]
        public void WhoamiPrintsTheAccountName() {
            Assert.Equal(Environment.UserName + "\n", Run("whoami"));
        }

        [Fact]
        public void EchoPrintsTheWord() {
            Assert.Equal("hello\n", Run("echo hello"));
        }

        [Fact]
        public void MyipMovesThePlayersFolderAndSavesTheNewIp() {
            Assert.Equal("Localhost IP: 127.0.0.1\n", Run("myip"));
            // The final assertion reads a new Settings instance, which loads the stored values
            // rather than Default's in-memory ones, so it passes only if myip saved 10.0.0.5.
            Properties.Settings.Default.Save();
            Run("myip 10.0.0.5");
            Assert.True(Directory.Exists(folder + "/Bin/Users/10.0.0.5/Documents"));
            Assert.False(Directory.Exists(root));
            Assert.Equal("10.0.0.5", Game.IP);
            Assert.Equal("10.0.0.5", new Properties.Settings().IP);
        }

        [Fact]
        public void MyipRefusesABadOrTakenIp() {
            Directory.CreateDirectory(folder + "/Bin/Users/10.0.0.9");
            Assert.Equal("Invalid Format.\n", Run("myip 10.0.0.256"));
            // A folder already under Bin/Users with that name counts as taken, an extra argument
            // prints the usage line, and no refusal moves the folder.
            Assert.Equal("IP Already In Use.\n", Run("myip 10.0.0.9"));
            Assert.Equal("myip [optional - New IP]\n", Run("myip 10.0.0.5 now"));
            Assert.True(Directory.Exists(root));
        }

        [Fact]
        public void LsListsFoldersThenFiles() {
            string listing = Run("ls");
            // Folders come before files: Documents and Bin both precede the note's name.
            Assert.True(listing.IndexOf("Documents") < listing.IndexOf("URGENT-READ-ME.txt"));
            Assert.True(listing.IndexOf("Bin") < listing.IndexOf("URGENT-READ-ME.txt"));
            Run("cd documents");
            Assert.Equal("Directory Is Empty.\n", Run("ls"));
        }

        [Fact]
        public void CdEntersAFolderWhateverItsCase() {
            Run("cd BIN");
            // The stored directory takes the on-disk spelling Bin, not the typed BIN.
            Assert.Equal(root + "/Bin", Properties.Settings.Default.CurrentDirectory);
        }

        [Fact]
        public void CdUpStopsAtTheMachinesRoot() {
            Run("cd documents");
            Run("cd ..");
            // GetFullPath normalises the stored path, which after cd .. need not match root
            // character for character.
            Assert.Equal(root, Path.GetFullPath(Properties.Settings.Default.CurrentDirectory));
            Run("cd ..");
            Assert.Equal(root, Path.GetFullPath(Properties.Settings.Default.CurrentDirectory));
            Assert.Equal("Directory Not Found.\n", Run("cd nowhere"));
            // Climbing out of the machine's folder is reported like a missing folder and leaves
            // the directory unchanged.
            Assert.Equal("Directory Not Found.\n", Run("cd ../.."));
            Assert.Equal(root, Path.GetFullPath(Properties.Settings.Default.CurrentDirectory));
        }

        [Fact]
        public void PwdPrintsTheIpAndThePathInside() {
            Assert.Equal("127.0.0.1/\n", Run("pwd"));
            Run("cd documents");
            Assert.Equal("127.0.0.1/Documents\n", Run("pwd"));
        }

        [Fact]
        public void MoveTakesAFileIntoTheTargetFolder() {
            // The target is a full path starting with the IP, matched to Documents regardless of
            // case.
            Run("move urgent-read-me.txt 127.0.0.1/documents");
            Assert.False(File.Exists(root + "/URGENT-READ-ME.txt"));
            Assert.Single(Directory.GetFiles(root + "/Documents"));
        }

        [Fact]
        public void MoveRefusesAMissingFileOrTarget() {
            // Each missing part has its own message and a lone argument prints the usage line; the
            // file stays put.
            Assert.Equal("Target Directory Does Not Exist.\n", Run("move urgent-read-me.txt 127.0.0.1/nowhere"));
            Assert.Equal("File Does Not Exist.\n", Run("move nothing.txt 127.0.0.1/documents"));
            Assert.Equal("move [File] [Full Target Directory]\n", Run("move urgent-read-me.txt"));
            Assert.True(File.Exists(root + "/URGENT-READ-ME.txt"));
        }

        [Fact]
        public void RmDeletesAFileWhateverItsCase() {
            Run("rm urgent-read-me.txt");
            Assert.False(File.Exists(root + "/URGENT-READ-ME.txt"));
        }

        [Fact]
        public void RmAllDeletesEveryFileOfTheFolderOnly() {
            // This makes two files beside two subfolders: rm * removes and names both files but
            // keeps the subfolders.
            File.WriteAllText(root + "/Tutorial.txt", "");
            Assert.Contains("Deleted File: Tutorial.txt", Run("rm *"));
            Assert.Empty(Directory.GetFiles(root));
            Assert.True(Directory.Exists(root + "/Documents"));
            Assert.Equal("No Files To Delete.\n", Run("rm *"));
            Assert.Equal("File Does Not Exist.\n", Run("rm nothing.txt"));
        }

        [Fact]
        public void CreateMakesAnEmptyFile() {
            Run("create notes.txt");
            Assert.Equal("", File.ReadAllText(root + "/notes.txt"));
        }

        [Fact]
        public void ReadPrintsAFileWhateverItsCase() {
            Assert.Contains("112.212.540.99", Run("read URGENT-read-me.txt"));
        }

        [Fact]
        public void ReadTellsOfAnEmptyOrMissingFile() {
            Run("create notes.txt");
            Assert.Equal("Empty File\n", Run("read notes.txt"));
            Assert.Equal("File Does Not Exist.\n", Run("read nothing.txt"));
        }

        [Fact]
        public void ConnectSwitchesToAnotherMachine() {
            Assert.Equal("Connected To 112.212.540.99\n", Run("connect 112.212.540.99"));
            Assert.Equal("112.212.540.99", Game.IP);
            Assert.Equal(folder + "/Bin/Users/112.212.540.99", Properties.Settings.Default.CurrentDirectory);
        }

        [Fact]
        public void ConnectRefusesAnUnknownOrTheSameMachine() {
            Assert.Equal("Invalid IP.\n", Run("connect 10.0.0.5"));
            Assert.Equal("Already Connected To 127.0.0.1\n", Run("connect 127.0.0.1"));
            Assert.Equal(root, Properties.Settings.Default.CurrentDirectory);
        }

        [Fact]
        public void DcGoesBackToTheLocalMachine() {
            // Both dc and disconnect are used; afterwards the IP and directory are the local
            // machine's again.
            Assert.Equal("Already Connected To Localhost\n", Run("dc"));
            Run("connect 112.212.540.99");
            Assert.StartsWith("Disconnected From 112.212.540.99", Run("disconnect"));
            Assert.Equal("127.0.0.1", Game.IP);
            Assert.Equal(root, Properties.Settings.Default.CurrentDirectory);
        }

        [Fact]
        public void NmapListsEveryMachineAndMarksTheLocalOne() {
            string found = Run("nmap");
            Assert.Contains("Found 127.0.0.1 [LOCALHOST]\n", found);
            // The other machine is listed with no mark, the newline following its IP directly.
            Assert.Contains("Found 112.212.540.99\n", found);
        }

        [Fact]
        public void MessagesListsUnreadOnesFirst() {
            Game.CreateMessage("Local_Fireman", "OMG CAT");
            Game.CreateMessage("weewooweewoo", "firetruck!");
            // Local_Fireman, typed in lowercase, becomes read, so weewooweewoo is listed first
            // though created second.
            Run("readmsg local_fireman");
            Assert.Equal("-----------MESSAGES-----------\nweewooweewoo - UNREAD\nLocal_Fireman\n", Run("messages"));
        }

        [Fact]
        public void ReadmsgPrintsTheMessageAndMarksItRead() {
            Game.CreateMessage("Local_Fireman", "OMG CAT");
            Assert.Equal("OMG CAT\n", Run("readmsg local_fireman"));
            // The read flag is a file named after the sender under Bin/Messages/Read.
            Assert.Equal("true", File.ReadAllText(folder + "/Bin/Messages/Read/Local_Fireman.txt"));
        }

        [Fact]
        public void AddbotAddsTheConnectedMachine() {
            Run("connect 112.212.540.99");
            Assert.EndsWith("Added 112.212.540.99 To Botnet.\n", Run("addbot"));
            Assert.Equal(new[] { "112.212.540.99" }, Game.Botnet);
        }

        [Fact]
        public void AddbotRefusesLocalhostTwiceOrASixthMachine() {
            Assert.Equal("Cannot Add Localhost To Botnet.\n", Run("addbot"));
            Run("connect 112.212.540.99");
            Run("addbot");
            Assert.Equal("Machine Already In Botnet.\n", Run("addbot"));
            // These bring the list to five while the connected machine is already in it; the size
            // message takes precedence over the duplicate one.
            Game.Botnet.AddRange(new[] { "1.1.1.1", "2.2.2.2", "3.3.3.3", "4.4.4.4" });
            Assert.Equal("Botnet Cannot Contain More Than 5 Machines.\n", Run("addbot"));
        }

        [Fact]
        public void ClearRedrawsTheBotnet() {
            Game.Botnet.Add("112.212.540.99");
            // The redrawn screen is one Bot line per botnet member.
            Assert.Equal("Bot 112.212.540.99\n", Run("clear"));
        }

        [Fact]
        public void PwnEndsWithTargetPwned() {
            // Output ends with the 99% progress line, a line of spaces, then Target Pwned.
            Assert.EndsWith("Pwning - 99%\n             \nTarget Pwned.\n", Run("pwn"));
        }
    }
}
