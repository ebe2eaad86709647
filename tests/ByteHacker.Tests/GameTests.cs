/*
 * Checks Login and StartGame by feeding them typed lines and reading the screen, and checks that
 * CenterText leaves text wider than the window unchanged.
 */
using System;
using System.IO;
using Xunit;

namespace ByteHacker.Tests {
    public class GameTests : GameFolder {
        // StartGame plays a gameplay sound, then reads commands until the input runs out.
        string StartGame(Action run, string input = "") {
            Directory.CreateDirectory(folder + "/Bin/Sounds/Gameplay");
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "/Bin/Sounds/Gameplay/Silence.wav", folder + "/Bin/Sounds/Gameplay/Silence.wav");
            // Once the input is used up, the run is expected to end in a NullReferenceException;
            // returning normally or throwing anything else fails the test.
            return Capture(() => Assert.Throws<NullReferenceException>(run), input);
        }

        [Fact]
        public void CenterTextLeavesTextWiderThanTheWindowAsItIs() {
            string wide = new string('x', 500);
            Assert.Equal(wide, Game.CenterText(wide));
        }

        [Fact]
        public void LoginAsksAgainUntilTheAccountNameAndAdmin() {
            string user = Environment.UserName;
            string screen = StartGame(Game.Login, user + "\nAdmin\nnobody\nadmin\n" + user + "\nadmin\n");
            // Three prompt pairs are fed: the account name with Admin fails, nobody with admin
            // fails, and the account name with admin succeeds; three User: prompts split the
            // screen into four pieces.
            Assert.Equal(3, screen.Split(new[] { "User: " }, StringSplitOptions.None).Length - 1);
            Assert.Contains("> Authentication Failed\n", screen);
            Assert.Contains("> Successfully Authenticated\nYou are now connected", screen);
        }

        [Fact]
        public void StartGameBuildsTheFolderOnceAndCountsUnreadMessages() {
            // Deleting root makes StartGame build the machine folder and note again, while the
            // message already marked read keeps its true flag.
            Directory.Delete(root, true);
            Game.CreateMessage("Local_Fireman", "OMG CAT");
            File.WriteAllText(folder + "/Bin/Messages/Read/Local_Fireman.txt", "true");
            string screen = StartGame(Game.StartGame, "whoami\n");
            Assert.True(Directory.Exists(root + "/System"));
            Assert.Contains("commited a federal crime.", File.ReadAllText(root + "/URGENT-READ-ME.txt"));
            Assert.Equal("false", File.ReadAllText(folder + "/Bin/Messages/Read/weewooweewoo.txt"));
            Assert.Equal("true", File.ReadAllText(folder + "/Bin/Messages/Read/Local_Fireman.txt"));
            Assert.Contains("IP: 127.0.0.1\n1 New Message.\n\n> " + Environment.UserName + "\n> ", screen);
        }
    }
}
