/*
 * Runs a whole session of the console game. Boot plays a sound, shows a centered logo, a spinner
 * and a scripted list of status lines, then checks the saved FirstRun setting to choose Tutorial
 * or Login. Login calls StartGame when the credentials match. Tutorial clears FirstRun, saves the
 * settings and hands "reboot" to Commands.Execute. StartGame and Tutorial share the static IP
 * field and the CurrentDirectory setting, and each builds the player's folder under Bin/Users/<IP>
 * if it is missing. Unread messages are counted from flag files in Bin/Messages/Read. Write gives
 * almost all on-screen text its typewriter pacing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ByteHacker {
    public class Game {
        /// <summary>
        /// Stays "Undefined" until StartGame or Tutorial copies the saved IP setting into it. From
        /// then on it names the player's folder and forms part of the exact move command the
        /// tutorial expects.
        /// </summary>
        public static string IP = "Undefined";
        public static List<string> Botnet = new List<string>();

        // Methods ---------

        static void ShowSpinner(int num) {
            // x % 4 picks one of four glyphs, so the frames cycle / - \ | and repeat every four
            // steps.
            for (var x = 0; x < num; x++) {
                switch (x % 4) {
                    case 0: Console.Write("/"); break;
                    case 1: Console.Write("-"); break;
                    case 2: Console.Write("\\"); break;
                    case 3: Console.Write("|"); break;
                }
                // Stepping the cursor back one column lets the next glyph overwrite this one, so
                // the spinner turns in place. Boot asks for 50 frames at 100 ms each, which is
                // about five seconds.
                Console.SetCursorPosition(Console.CursorLeft - 1, Console.CursorTop);
                Thread.Sleep(100);
            }
        }
        static void PlaySong() {
            // PlayLooping returns at once, so the chosen track keeps looping in the background
            // while the caller carries on with text and input.
            System.Media.SoundPlayer Audio = new System.Media.SoundPlayer();
            Random r = new Random();

            string[] files = Directory.GetFiles(Environment.CurrentDirectory + "/Bin/Sounds/Gameplay/", "*.wav");
            try {
                // If the folder holds no .wav files, r.Next(0, 0) returns 0 and files[0] throws,
                // so an empty folder ends up in the catch.
                Audio.SoundLocation = files[r.Next(0, files.Length)];
                Audio.PlayLooping();
            } catch(Exception) {
                // On any failure it prints a notice, waits two seconds and calls itself again.
                // Each retry rescans the folder and draws a new random pick, and the retries
                // continue until a file loads.
                Console.WriteLine("Gameplay Sound File(s) Missing, Retrying...");
                Thread.Sleep(2000);
                PlaySong();
            }
        }
        // Used to write visual symbols
        public static void Write(string message, bool ignorepunctuation = false) {
            // Prints one character at a time and pauses after each: 250 ms after a comma, 500 ms
            // after a period or hyphen, and 25 ms otherwise. For "Hi, there." that is 25 + 25 +
            // 250 + 25 + 5 × 25 + 500 = 950 ms.
            for (int i = 0; i < message.Length; i++) {
                Console.Write(message[i]);

                // Passing true gives every character a flat 25 ms. Callers use it for values such
                // as an IP, where each dot would otherwise add half a second.
                if(ignorepunctuation == false) {
                    if (message[i] == ',')
                        Thread.Sleep(250);
                    else if (message[i] == '.')
                        Thread.Sleep(500);
                    else if (message[i] == '-')
                        Thread.Sleep(500);
                    else
                        Thread.Sleep(25);
                } else {
                    Thread.Sleep(25);
                }
            }
            // Ends with a newline, so every call leaves the cursor at the start of a fresh line.
            Console.WriteLine();
        }
        public static string CenterText(string text) {
            // Splits on the platform newline, so a multi-line block like the logo is handled one
            // line at a time.
            var lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Every line gets the same indent, worked out from the longest line, so a block keeps
            // its shape instead of each line being centered on its own.
            var longestLineLength = lines.Max(line => line.Length);
            // Integer division: a window 120 wide and a longest line of 28 give (120 - 28) / 2 =
            // 46 spaces. If the text is wider than the window the count would be negative, and
            // the text then gets no indent.
            var leadingSpaces = new string(' ', Math.Max(0, (Console.WindowWidth - longestLineLength) / 2));
            return string.Join(Environment.NewLine, lines.Select(line => leadingSpaces + line));
        }
        public static void CreateMessage(string name, string text) {
            // Does nothing when the message file already exists. Calling it on every start
            // therefore never resets the read flag of a message the player has already opened.
            if (!File.Exists(Environment.CurrentDirectory + "/Bin/Messages/" + name + ".txt")) {
                string messageFile = Environment.CurrentDirectory + "/Bin/Messages/" + name + ".txt";
                string readFile = Environment.CurrentDirectory + "/Bin/Messages/Read/" + name + ".txt";

                // The message body goes in Bin/Messages. File.CreateText does not create folders,
                // so both Messages and Messages/Read must already exist.
                using (StreamWriter sw = File.CreateText(messageFile))
                    sw.Write(text);

                // The matching flag file holds exactly "false". StartGame counts such files to
                // report unread messages.
                using (StreamWriter sw = File.CreateText(readFile))
                    sw.Write("false");
            }
        }
        // Methods ---------



        // Login  ---------
        public static void Boot() {
            Console.Title = "ByteHacker";
            string logo = @"























_|_|_|                _|                _|                            _|                                  _|_|      _|_|_|  
_|    _|  _|    _|  _|_|_|_|    _|_|    _|_|_|      _|_|_|    _|_|_|  _|  _|      _|_|    _|  _|_|      _|    _|  _|        
_|_|_|    _|    _|    _|      _|_|_|_|  _|    _|  _|    _|  _|        _|_|      _|_|_|_|  _|_|          _|    _|    _|_|    
_|    _|  _|    _|    _|      _|        _|    _|  _|    _|  _|        _|  _|    _|        _|            _|    _|        _|  
_|_|_|      _|_|_|      _|_|    _|_|_|  _|    _|    _|_|_|    _|_|_|  _|    _|    _|_|_|  _|              _|_|    _|_|_|    
                _|                                                                                                            
            _|_|                                                                                                            
";

            // Boot Up
            var bootSound = new System.Media.SoundPlayer();
            // Play is asynchronous, so the boot sound runs under the logo and status lines until
            // Stop is called just before the branch below.
            bootSound.SoundLocation = Environment.CurrentDirectory + "/Bin/Sounds/Boot.wav";
            bootSound.Play();
            Thread.Sleep(750);
            Console.ForegroundColor = ConsoleColor.Magenta;
            // The many blank lines at the top of the logo string push it down the screen.
            // CenterText then indents every line by the same amount.
            Console.WriteLine(CenterText(logo));
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine();
            Console.ForegroundColor = ConsoleColor.Cyan;
            // Written without a newline, so the spinner draws just after the trailing space of the
            // centered text.
            Console.Write(CenterText("Initializing Boot Sequence "));
            ShowSpinner(50);
            // Clearing after the spinner removes the logo before the status list begins.
            Console.Clear();
            Console.Title = "ByteHacker - BOOTING";
            Console.WriteLine("ByteHacker OS V.1.2.4");
            Thread.Sleep(1750);
            Console.WriteLine();
            Console.ForegroundColor = ConsoleColor.Green;
            // These lines are fixed text with 700 ms pauses; nothing is actually checked. The
            // whole list takes about nine seconds.
            Console.WriteLine("Bootloader                     [OK]"); Thread.Sleep(700);
            Console.WriteLine("Kernel                         [OK]"); Thread.Sleep(700);
            Console.WriteLine("Memory                         [OK]"); Thread.Sleep(700);
            Console.WriteLine("Graphics                       [OK]"); Thread.Sleep(700);
            Console.WriteLine("Metadata                       [OK]"); Thread.Sleep(700);
            Console.WriteLine("Drivers                        [OK]"); Thread.Sleep(700);
            Console.WriteLine("Devices                        [OK]"); Thread.Sleep(700);
            Console.WriteLine("Primary Config                 [OK]"); Thread.Sleep(700);
            Console.WriteLine("Secondary Config               [OK]"); Thread.Sleep(700);
            Console.WriteLine("Network                        [OK]"); Thread.Sleep(700);
            Console.WriteLine("Updates                        [OK]"); Thread.Sleep(700);
            Console.WriteLine("User Accounts                  [OK]"); Thread.Sleep(700);
            Console.WriteLine("Starting Messages System       [OK]"); Thread.Sleep(700);
            Console.WriteLine();

            // The saved FirstRun flag picks the route. Tutorial sets it to false and saves it only
            // at its very end, so later boots go to Login.
            if(Properties.Settings.Default.FirstRun == true) {
                Write("Loading Tutorial...");
                Thread.Sleep(1650);
                bootSound.Stop();
                Tutorial();
            } else {
                Write("Loading Login...");
                Thread.Sleep(1650);
                bootSound.Stop();
                Login();
            }
        }
        public static void Login() {
            Console.Clear();
            Console.Title = "ByteHacker - LOGIN";
            Console.ForegroundColor = ConsoleColor.Yellow;
            Write("ByteHacker Systems Authentication Protocol [BHSAP]");
            Console.Write("User: ");
            string user = Console.ReadLine();
            Console.Write("Password: ");
            string password = Console.ReadLine();



            // The user name must match the OS account name of whoever runs the game, compared
            // case-sensitively. The password must be the fixed text the tutorial tells the player
            // to enter.
            if (user == Environment.UserName && password == "admin") {
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("> Successfully Authenticated");
                System.Threading.Thread.Sleep(2000);
                StartGame();
            } else {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("> Authentication Failed");
                System.Threading.Thread.Sleep(2000);
                // On failure it waits two seconds and calls itself again, which clears the screen
                // and asks for both fields once more.
                Login();
            }
        }
        // Login  ---------



        // Game  ---------
        public static void StartGame() {
            Console.Clear();
            Console.Title = "ByteHacker - " + Environment.UserName;
            Console.ForegroundColor = ConsoleColor.Green;

            // Music starts before any folder or message work, so it is already playing while the
            // text below types out.
            PlaySong();

            // The saved IP names the player's folder; Tutorial sets it to the loopback address on
            // first run. CurrentDirectory is set to that folder in memory, but it is not saved
            // here.
            IP = Properties.Settings.Default.IP;
            Properties.Settings.Default.CurrentDirectory = Environment.CurrentDirectory + "/Bin/Users/" + IP;

            // Loading Default Files if Directory Doesnt Exist

            string directory = Environment.CurrentDirectory + "/Bin/Users/" + IP;
            // The default subfolders and the two text files are made only when the folder itself
            // is missing. Inside an existing folder, files the player changed or deleted are left
            // as they are.
            if (!Directory.Exists(directory)) {
                System.IO.Directory.CreateDirectory(directory);

                // Default File Structure
                System.IO.Directory.CreateDirectory(directory + "/System");
                System.IO.Directory.CreateDirectory(directory + "/Boot");
                System.IO.Directory.CreateDirectory(directory + "/Documents");
                System.IO.Directory.CreateDirectory(directory + "/Bin");
                System.IO.Directory.CreateDirectory(directory + "/Logs");
                System.IO.Directory.CreateDirectory(directory + "/Tutorial");


                using (StreamWriter sw = File.CreateText(directory + "/Tutorial.txt")) {
                    sw.WriteLine("File Is Corrupted.");
                }
                // The player's OS user name is written into the note when it is created, so the
                // note keeps that name even if it later differs.
                using (StreamWriter sw = File.CreateText(directory + "/URGENT-READ-ME.txt")) {
                    sw.WriteLine("Hello " + Environment.UserName + ". If you're reading this message it means you've been hacked. You have already commited a federal crime.");
                    sw.WriteLine("I don't have time to explain but you must follow my steps.");
                    sw.WriteLine("They are coming out to get you and every trace you leave, and every second you waste makes them closer to tracing you down.");
                    sw.WriteLine();
                    sw.WriteLine("This is 1337h4x0r12345 and I'm here to save you because you are our last hope.");
                    sw.WriteLine("Start by completing the corrupted tutorial, deleting Tracer.exec in your Bin Directory, and connecting to this Machine:");
                    sw.WriteLine();
                    sw.WriteLine("112.212.540.99");
                    sw.WriteLine();
                    sw.WriteLine("This is where your journey starts.");
                    sw.WriteLine("Good luck.");
                }
            }





            // Starting Operation



                Write("You are now connected to the ByteHacker Network.");
                Thread.Sleep(1100);
                Write("IP: " + IP, true);
                Thread.Sleep(250);



            // Text Messages
            CreateMessage("Local_Fireman", "OMG CAT");
            CreateMessage("weewooweewoo", "firetruck!");

            // A file counts as unread only when its whole content is exactly "false". Any other
            // text, a trailing newline included, counts as read. Two fresh messages print "2 New
            // Messages."
            int unreadMessages = 0;
            DirectoryInfo readFolder = new DirectoryInfo(Environment.CurrentDirectory + "/Bin/Messages/Read/");
            foreach (var fileInfo in readFolder.GetFiles()) {
                if (File.ReadAllText(fileInfo.FullName) == "false")
                    unreadMessages++;
            }

            // The branches choose the wording: zero, a singular form for one, and the number
            // followed by "New Messages" for any other count.
            if (unreadMessages == 0)
                Write("No New Messages.");
            else if (unreadMessages == 1)
                Write("1 New Message.");
            else
                Write(unreadMessages + " New Messages.");
            Thread.Sleep(500);
            Console.WriteLine("");











            // This is the functioning part of our Game, as it uses the "Commands.cs" Script to Execute commands and handle user input.


            while (true) {
                // This loop never exits here. Every line typed, an empty one included, goes
                // straight to Commands.Execute.
                Console.Write("> ");
                string com = Console.ReadLine();
                Commands.Execute(com);
            }

        }
        // Game  ---------


        // TUTORIAL!!! //
        private static void Tutorial() {
            Console.Clear();
            // Music starts first, as in StartGame, so it loops for the whole tutorial.
            PlaySong();

            Write("You are now connected to the ByteHacker Network.");

            Properties.Settings.Default.IP = "127.0.0.1";
            Properties.Settings.Default.Save();
            IP = Properties.Settings.Default.IP;
            Properties.Settings.Default.CurrentDirectory = Environment.CurrentDirectory + "/Bin/Users/" + IP;

            // Prints the IP and folder path the rest of the tutorial works in.
            Write(Properties.Settings.Default.IP);
            Write(Properties.Settings.Default.CurrentDirectory);

            string directory = Environment.CurrentDirectory + "/Bin/Users/" + IP;
            // Builds the same default folder and files as StartGame, and again only when the
            // folder is missing.
            if (!Directory.Exists(directory)) {
                System.IO.Directory.CreateDirectory(directory);

                // Default File Structure
                System.IO.Directory.CreateDirectory(directory + "/System");
                System.IO.Directory.CreateDirectory(directory + "/Boot");
                System.IO.Directory.CreateDirectory(directory + "/Documents");
                System.IO.Directory.CreateDirectory(directory + "/Bin");
                System.IO.Directory.CreateDirectory(directory + "/Logs");
                System.IO.Directory.CreateDirectory(directory + "/Tutorial");

                using (StreamWriter sw = File.CreateText(directory + "/Tutorial.txt")) {
                    sw.WriteLine("File Is Corrupted.");
                }
                using (StreamWriter sw = File.CreateText(directory + "/URGENT-READ-ME.txt")) {
                    sw.WriteLine("Hello " + Environment.UserName + ". If you're reading this message it means you've been hacked. You have already commited a federal crime.");
                    sw.WriteLine("I don't have time to explain but you must follow my steps.");
                    sw.WriteLine("They are coming out to get you and every trace you leave, and every second you waste makes them closer to tracing you down.");
                    sw.WriteLine();
                    sw.WriteLine("This is 1337h4x0r12345 and I'm here to save you because you are our last hope.");
                    sw.WriteLine("Start by completing the corrupted tutorial, deleting Tracer.exec in your Bin Directory, and connecting to this Machine:");
                    sw.WriteLine();
                    sw.WriteLine("112.212.540.99");
                    sw.WriteLine();
                    sw.WriteLine("This is where your journey starts.");
                    sw.WriteLine("Good luck.");
                }
            }

            Console.WriteLine();
            Console.WriteLine();

            Thread.Sleep(3000);

            Write("<TUTORIAL> Hello, " + Environment.UserName + ". Welcome to the ByteHacker Network. This is a Computer Generated Tutorial that has been initiated because a New Account has been detected.");
            // ReadKey(true) waits for any key without echoing it, so the player moves the text
            // along one line per key press.
            Console.ReadKey(true);
            Write("<TUTORIAL> Let's get you started on your Bytehacker Machine. Currently, you're running ByteHacker OS - an Operating System powered by ByteTech.");
            Console.ReadKey(true);
            Write("<TUTORIAL> It's a Command-Line based OS, meaning there are no graphical interfaces to help you navigate the system; it is only text based.");
            Console.ReadKey(true);
            Write("<TUTORIAL> On the network, you have a public identity viewable only by other users that use ByteHacker OS.");
            Console.ReadKey(true);
            Write("<TUTORIAL> Your Identifiable Username is: " + Environment.UserName + ", and your Machine's IP is: " + IP);
            Console.ReadKey(true);
            Write("<TUTORIAL> Using that IP, other users can connect to this machine and steal your data. They can take your apps, and read sensitive information.");
            Console.ReadKey(true);
            Write("<TUTORIAL> You can do the same, however these activities are a federal crime, so think before you act.");
            Console.ReadKey(true);
            Write("<TUTORIAL> Alright, now that you know a bit about us, let's start with some basic commands you can use to find your way around...");
            Console.ReadKey(true);

            Console.Clear();

            // Explain LS
            Write("First, let's go over how to look at your file system. This is where all of your personal files, as well as important data is stored. You can view all files and directories in your current directory by typing 'ls'.");
            // Each step loops until the lower-cased input equals the expected command exactly. Any
            // other input is ignored without a message and the prompt repeats. Only the matching
            // command reaches Commands.Execute, so the player's files change in the scripted
            // order.
            while (true) {
                Console.Write("> ");
                // ToLower lets inputs such as "LS" or "Cd Bin" match. Extra or missing spaces
                // still fail the comparison.
                var input = Console.ReadLine().ToLower();
                if (input == "ls") {
                    Commands.Execute(input);
                    break;
                }
            }
            Console.WriteLine();
            Write("As you can see, the items are listed for you in an organized fashion. Directories can be Navigated in and out of, while files can be interacted with. You're currently in the root Directory.");
            Console.ReadKey(true);

            Write("You won't always want to be in this directory, and that's what the 'cd' command is for. You'll be able to navigate between different Directories to move around your file system. Try switching to the Bin Directory. ('cd bin')");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                if (input == "cd bin") {
                    Commands.Execute(input);
                    break;
                }
            }
            Console.WriteLine();
            Write("Now you'll also want to know how to go up a Directory. You can do this by typing 'cd ..'. Go back to the root Directory.");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                if (input == "cd ..") {
                    Commands.Execute(input);
                    break;
                }
            }
            Console.WriteLine();
            Write("Moving Directories frequently can be Confusing. You can forget where you are. Fortunately, there is a 'pwd' command which prints out your current working directory. Check which directory you are in now.");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                if (input == "pwd") {
                    Commands.Execute(input);
                    break;
                }
            }
            Console.WriteLine();
            Write("Sometimes you will encounter a text file that you will want to read. This is achieved using the 'read [FILENAME]' command. Navigate to your System Directory and read the URGENT-READ-ME message.");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                // Only this exact lower-cased filename is accepted at this step.
                if (input == "read urgent-read-me.txt") {
                    Commands.Execute(input);
                    break;
                }
            }
            Console.WriteLine();
            Write("Great! There can be times where you want to create a file to store some information, you can do this by typing 'create [FILENAME]'. Create 'First_Text.txt'.");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                if (input == "create first_text.txt") {
                    Commands.Execute(input);
                    break;
                }
            }
            Write("Now verify that the file has been made.");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                if (input == "ls") {
                    Commands.Execute(input);
                    break;
                }
            }
            Write("Now we can see the new file you have made. But this is getting a little messy, let's try moving the file you just made to the documents folder.");
            Console.ReadKey(true);
            Write("Type 'move [FILENAME] " + IP + "/Documents' to move your file to the documents folder. (Moving files require the full path.)");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                if (input == "move first_text.txt " + IP + "/documents") {
                    Commands.Execute(input);
                    break;
                }
            }
            Write("Perfect! Lastly, let's learn how to delete files. You can delete a file by typing 'rm [FILENAME]', or 'rm *' to delete all files in the current directory.");
            Console.ReadKey(true);
            Write("Navigate to Documents, and delete First_Text.txt to complete the tutorial.");
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                // Two separate loops: the player must first change into documents, and only then
                // is the delete step checked.
                if (input == "cd documents") {
                    Commands.Execute(input);
                    break;
                }
            }
            while (true) {
                Console.Write("> ");
                var input = Console.ReadLine().ToLower();
                // Either the named delete or the wildcard form ends the last step.
                if (input == "rm first_text.txt" || input == "rm *") {
                    Commands.Execute(input);
                    break;
                }
            }

            // FirstRun is cleared and saved only after the final step. Quitting partway leaves it
            // true, so the next boot runs the tutorial again from the start.
            Properties.Settings.Default.FirstRun = false;
            Properties.Settings.Default.Save();

            Console.WriteLine();
            Write("Tutorial Completed. Once you are prompted to authenticate, Enter your username and 'admin' as your credentials to sign in.");
            Console.ReadKey(true);
            // Control passes to the "reboot" command instead of this method entering StartGame
            // itself.
            Commands.Execute("reboot");
        }
    }
}
