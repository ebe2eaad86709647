/*
 * Carries out one typed line of a console game in which each machine is a folder under Bin/Users
 * named by its IP, and messages are text files under Bin/Messages. Execute lower-cases the line
 * and tests its branches top to bottom, so the first match wins; dc and myip call Execute again to
 * chain into connect. The file commands work from the saved setting CurrentDirectory, the folder
 * the player stands in, and from Game.IP, the machine now connected, while the saved setting IP
 * stays the player's own machine. findPath turns typed names into real paths limited to the
 * current folder or machine, and isIp checks the address format that myip needs.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace ByteHacker
{
    class Commands
    {
        /// <summary>
        /// Returns nothing; bad arguments print a usage line instead of throwing. Branches tested
        /// with Contains match their word anywhere in the line, while the others need the whole
        /// line to match exactly.
        /// </summary>
        public static void Execute(string command)
        {
            // Lower-casing makes every command and argument case-blind, which is why findPath
            // looks up existing names while ignoring case.
            command = command.ToLower();

            if (command == "shutdown")
            {
                Console.Clear();
                Console.WriteLine("Shutting Down...");
                // The 850 ms pause leaves the message on screen before the process ends.
                Thread.Sleep(850);
                Environment.Exit(0);
            }
            else if (command == "reboot")
            {
                Console.Clear();
                Console.WriteLine("Rebooting...");
                Thread.Sleep(850);
                // Starts a fresh copy from the working directory and blocks until that copy exits;
                // only then does this process end.
                System.Diagnostics.Process.Start(Environment.CurrentDirectory + "/ByteHacker.exe").WaitForExit();
                Environment.Exit(0);
            }
            else if (command == "clear" || command == "cls")
            {
                Console.Clear();

                // After Clear the cursor is at the top left, and it is saved so typing resumes
                // there once the botnet list is drawn.
                int curX = Console.CursorLeft;
                int curY = Console.CursorTop;

                int offset = 0;
                foreach (string ip in Game.Botnet)
                {
                    Console.SetCursorPosition(Console.BufferWidth - 25, Console.WindowTop + offset);
                    Console.Write("Bot ");
                    Console.SetCursorPosition(Console.BufferWidth - ip.Length, Console.WindowTop + offset);
                    Console.WriteLine(ip);
                    offset++;
                }

                Console.SetCursorPosition(curX, curY);
            }
            else if (command == "whoami")
            {
                Console.WriteLine(Environment.UserName);
            }
            else if (command.Contains("echo "))
            {
                // Splitting on single spaces and joining from the second item prints the rest of
                // the line after the first space, already lower-cased.
                string[] args = command.Split(' ');

                Console.ForegroundColor = ConsoleColor.White;
                Console.WriteLine(string.Join(" ", args.Skip(1)));
                Console.ForegroundColor = ConsoleColor.Green;
            }
            else if (command == "myip" || command.StartsWith("myip "))
            {
                // The player's own address from settings, not the machine currently connected.
                string ip = Properties.Settings.Default.IP;
                string[] args = command.Split(' ');

                // With no argument the address is only shown; with one it is changed.
                if (args.Length == 1)
                {
                    Console.WriteLine("Localhost IP: " + ip);
                }
                else if (args.Length == 2)
                {
                    if (!isIp(args[1]))
                    {
                        Console.WriteLine("Invalid Format.");
                        return;
                    }
                    else
                    {
                        // An address is taken if a machine folder already has that name or it is
                        // the machine now connected.
                        if (Directory.Exists(Environment.CurrentDirectory + "/Bin/Users/" + args[1]) || args[1] == Game.IP)
                        {
                            Console.WriteLine("IP Already In Use.");
                            return;
                        }

                        // The own machine folder is renamed first; if Move throws, none of the
                        // settings below change.
                        Directory.Move(Environment.CurrentDirectory + "/Bin/Users/" + ip, Environment.CurrentDirectory + "/Bin/Users/" + args[1]);
                        Properties.Settings.Default.IP = args[1];
                        Properties.Settings.Default.CurrentDirectory = Environment.CurrentDirectory + "/Bin/Users/" + args[1];
                        Game.IP = args[1];
                        // Save persists the new IP and CurrentDirectory together.
                        Properties.Settings.Default.Save();
                        Console.WriteLine("Your New IP is: " + Game.IP);

                        // Game.IP already equals the new address here, so connect takes its
                        // "Already Connected To" path and prints that line with the new IP.
                        Execute("connect " + Game.IP);
                    }
                }
                else
                {
                    Console.WriteLine("myip [optional - New IP]");
                }
            }
            else if (command == "ls")
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                DirectoryInfo directory = new DirectoryInfo(currentDirectory);

                // A folder with neither subfolders nor files gets a single message instead of two
                // empty lists.
                if (directory.GetDirectories().Length == 0 && directory.GetFiles().Length == 0)
                {
                    Console.WriteLine("Directory Is Empty.");
                }
                else
                {
                    Console.ForegroundColor = ConsoleColor.Cyan;

                    foreach (DirectoryInfo d in directory.GetDirectories())
                    {
                        // "{0, -30}" pads the name on the right to 30 characters so the type
                        // labels line up.
                        Console.WriteLine("{0, -30}\t Directory", d.Name);
                    }

                    Console.WriteLine();
                    Console.ForegroundColor = ConsoleColor.Magenta;

                    foreach (FileInfo f in directory.GetFiles())
                    {
                        Console.WriteLine("{0, -30}\t File", f.Name);
                    }

                    // Green is the normal text colour that every command returns to after
                    // colouring its output.
                    Console.ForegroundColor = ConsoleColor.Green;
                }
            }
            else if (command.Contains("cd "))
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                string[] args = command.Split(' ');

                // Exactly one argument is needed, so a name containing a space cannot be given.
                if (args.Length != 2)
                {
                    Console.WriteLine("cd [Directory]");
                    return;
                }

                if (args[1] == "..")
                {
                    // Appending "/" before ".." makes Combine treat the current path as a folder;
                    // GetFullPath then resolves the parent.
                    string goBackTo = Path.GetFullPath(Path.Combine(currentDirectory + "/", ".."));

                    if (Directory.Exists(goBackTo))
                    {
                        DirectoryInfo goBack = new DirectoryInfo(goBackTo);

                        if (goBack.Name == Game.IP || goBack.Name == "Users")
                        {
                            Properties.Settings.Default.CurrentDirectory = Environment.CurrentDirectory + "/Bin/Users/" + Game.IP;
                        }
                        else
                        {
                            Properties.Settings.Default.CurrentDirectory = goBackTo;
                        }
                    }
                    else
                    {
                        Properties.Settings.Default.CurrentDirectory = Environment.CurrentDirectory + "/Bin/Users/" + Game.IP;
                    }
                }
                else if (Directory.Exists(findPath(currentDirectory, args[1])))
                {
                    // findPath gives null for a path outside the allowed area, and
                    // Directory.Exists(null) is false, so that case prints "Directory Not Found."
                    Properties.Settings.Default.CurrentDirectory = findPath(currentDirectory, args[1]);
                }
                else
                {
                    Console.WriteLine("Directory Not Found.");
                }
            }
            else if (command == "pwd")
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                string pwd = currentDirectory.Substring(currentDirectory.IndexOf(Game.IP) + Game.IP.Length);

                Console.ForegroundColor = ConsoleColor.White;
                if (pwd == null || pwd == "")
                {
                    Console.WriteLine(Game.IP + "/");
                }
                else
                {
                    Console.WriteLine(Game.IP + pwd);
                }
                Console.ForegroundColor = ConsoleColor.Green;
            }
            else if (command.Contains("move "))
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                string[] args = command.Split(' ');

                // The target must be written as a full path that starts with the connected
                // machine's IP.
                if (args.Length != 3)
                {
                    Console.WriteLine("move [File] [Full Target Directory]");
                    return;
                }

                if (File.Exists(findPath(currentDirectory, args[1])))
                {
                    string endPath = "";
                    string target = "";


                    try
                    {
                        endPath = args[2].Substring(args[2].IndexOf(Game.IP) + Game.IP.Length);
                        target = findPath(Environment.CurrentDirectory + "/Bin/Users/" + Game.IP, endPath);
                    }
                    catch (Exception) { }

                    if (Directory.Exists(target))
                    {
                        // The moved file takes args[1] as its name, so Notes.txt moved with "move
                        // notes.txt ..." arrives as notes.txt.
                        try { File.Move(findPath(currentDirectory, args[1]), target + "/" + args[1]); }
                        catch (Exception) { Console.WriteLine("Cannot Move That File."); }
                    }
                    else
                    {
                        Console.WriteLine("Target Directory Does Not Exist.");
                    }
                }
                else
                {
                    Console.WriteLine("File Does Not Exist.");
                }
            }
            else if (command.Contains("rm "))
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                string[] args = command.Split(' ');

                if (args.Length != 2)
                {
                    Console.WriteLine("rm [file or *]");
                    return;
                }

                // A matching file is tried first, so "*" means every file only when no file by
                // that name exists.
                if (File.Exists(findPath(currentDirectory, args[1])))
                {
                    try { File.Delete(findPath(currentDirectory, args[1])); }
                    catch (Exception) { Console.WriteLine("Failed To Delete File."); }
                }
                else if (args[1] == "*")
                {
                    DirectoryInfo d = new DirectoryInfo(currentDirectory);

                    if (d.GetFiles().Length == 0)
                    {
                        Console.WriteLine("No Files To Delete.");
                    }
                    else
                    {
                        // Only files in the current folder are deleted and subfolders stay; a
                        // failure is reported and the loop goes on with the next file.
                        foreach (FileInfo f in d.GetFiles())
                        {
                            try
                            {
                                f.Delete();
                                Console.WriteLine("Deleted File: " + f.Name);
                            }
                            catch (Exception) { Console.WriteLine("Failed To Delete File."); }
                        }
                    }
                }
                else
                {
                    Console.WriteLine("File Does Not Exist.");
                }
            }
            else if (command.Contains("create "))
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                string[] args = command.Split(' ');

                if (args.Length != 2)
                {
                    Console.WriteLine("create [filename]");
                    return;
                }

                // Dispose closes the new empty file at once. A null from findPath makes Create
                // throw, which is reported here as a failure.
                try { File.Create(findPath(currentDirectory, args[1])).Dispose(); }
                catch (Exception) { Console.WriteLine("Failed To Create File: " + args[1]); }
            }
            else if (command.Contains("read "))
            {
                string currentDirectory = Properties.Settings.Default.CurrentDirectory;
                string[] args = command.Split(' ');

                if (args.Length != 2)
                {
                    Console.WriteLine("read [filename]");
                    return;
                }

                if (File.Exists(findPath(currentDirectory, args[1])))
                {
                    Console.ForegroundColor = ConsoleColor.White;
                    // Any exception while reading is swallowed, so a failed read prints nothing.
                    using (File.OpenRead(findPath(currentDirectory, args[1])))
                    {
                        try
                        {
                            string text = File.ReadAllText(findPath(currentDirectory, args[1]));
                            if (text == null || text == "")
                            {
                                Console.WriteLine("Empty File");
                            }
                            else
                            {
                                Console.WriteLine();
                                Console.WriteLine(text);
                            }
                        }
                        catch (Exception) { }
                    }
                    Console.ForegroundColor = ConsoleColor.Green;
                }
                else
                {
                    Console.WriteLine("File Does Not Exist.");
                }
            }
            else if (command.Contains("connect "))
            {
                string[] args = command.Split(' ');

                // "connect " splits into two items whose second is empty, so it needs its own
                // check to get the usage line.
                if (args.Length != 2 || command == "connect ")
                {
                    Console.WriteLine("connect [ip]");
                    return;
                }

                if (Directory.Exists(Environment.CurrentDirectory + "/Bin/Users/" + args[1]))
                {
                    if (args[1] == Game.IP)
                    {
                        Console.WriteLine("Already Connected To " + args[1]);
                        return;
                    }
                    // Connecting puts the player at the root folder of the target machine.
                    Properties.Settings.Default.CurrentDirectory = Environment.CurrentDirectory + "/Bin/Users/" + args[1];
                    Game.IP = args[1];
                    Console.WriteLine("Connected To " + Game.IP);
                }
                else
                {
                    Console.WriteLine("Invalid IP.");
                }
            }
            else if (command == "dc" || command == "disconnect")
            {
                string ip = Properties.Settings.Default.IP;

                if (ip == Game.IP)
                {
                    Console.WriteLine("Already Connected To Localhost");
                }
                else
                {
                    Console.WriteLine("Disconnected From " + Game.IP);
                    // Reuses connect with the own address, which resets both Game.IP and the
                    // current folder.
                    Execute("connect " + ip);
                }
            }
            else if (command == "nmap")
            {
                string ip = Properties.Settings.Default.IP;
                DirectoryInfo d = new DirectoryInfo(Environment.CurrentDirectory + "/Bin/Users/");

                foreach (DirectoryInfo dir in d.GetDirectories())
                {
                    // A 250 ms pause per machine folder spreads the listing out over time.
                    Thread.Sleep(250);
                    if (dir.Name == ip)
                    {
                        Console.WriteLine("Found " + dir.Name + " [LOCALHOST]");
                    }
                    else
                    {
                        Console.WriteLine("Found " + dir.Name);
                    }
                }
            }
            else if (command == "messages")
            {
                Console.WriteLine("-----------MESSAGES-----------");
                DirectoryInfo directory = new DirectoryInfo(Environment.CurrentDirectory + "/Bin/Messages/");

                List<string> read = new List<string>();
                List<string> notRead = new List<string>();

                foreach (FileInfo file in directory.GetFiles())
                {
                    string name = file.Name;
                    // The name is cut at its first dot: Welcome.txt becomes Welcome, and its read
                    // flag is then taken from Read/Welcome.txt.
                    name = name.Remove(name.IndexOf('.'));

                    string isRead = File.ReadAllText(Environment.CurrentDirectory + "/Bin/Messages/Read/" + name + ".txt");

                    // Only the exact text "false" counts as unread; any other content counts as
                    // read. Unread names are printed first.
                    if (isRead == "false")
                    {
                        notRead.Add(name);
                    }
                    else
                    {
                        read.Add(name);
                    }
                }

                foreach (String file in notRead)
                {
                    Console.WriteLine(file + " - UNREAD");
                }

                foreach (String file in read)
                {
                    Console.WriteLine(file);
                }
            }
            else if (command.Contains("readmsg "))
            {
                string[] args = command.Split(' ');

                if (args.Length != 2)
                {
                    Console.WriteLine("readmsg [name]");
                    return;
                }

                string fileName = args[1] + ".txt";

                if (File.Exists(findPath(Environment.CurrentDirectory + "/Bin/Messages", fileName)))
                {
                    string text = File.ReadAllText(findPath(Environment.CurrentDirectory + "/Bin/Messages", fileName));

                    Console.WriteLine(text);

                    // Writing "true" makes messages list it as read; if no flag file exists,
                    // findPath keeps the typed path and WriteAllText creates it.
                    File.WriteAllText(findPath(Environment.CurrentDirectory + "/Bin/Messages/Read", fileName), "true");
                }
                else
                {
                    Console.WriteLine("Message Does Not Exist.");
                }

            }
            else if (command == "addbot")
            {
                string localIp = Properties.Settings.Default.IP;

                // Only a machine other than the player's own can join the botnet.
                if (Game.IP == localIp)
                {
                    Console.WriteLine("Cannot Add Localhost To Botnet.");
                    return;
                }

                // The limit of five also bounds how many rows clear and addbot draw at the top
                // right.
                if (Game.Botnet.Count >= 5)
                {
                    Console.WriteLine("Botnet Cannot Contain More Than 5 Machines.");
                    return;
                }

                foreach (String ip in Game.Botnet)
                {
                    if (ip == Game.IP)
                    {
                        Console.WriteLine("Machine Already In Botnet.");
                        return;
                    }
                }

                int curX = Console.CursorLeft;
                int curY = Console.CursorTop;

                // Drawn at row Count before Add, so the new entry takes the next free row in the
                // same layout that clear redraws.
                Console.SetCursorPosition(Console.BufferWidth - 25, Console.WindowTop + Game.Botnet.Count);
                Console.Write("Bot ");
                Console.SetCursorPosition(Console.BufferWidth - Game.IP.Length, Console.WindowTop + Game.Botnet.Count);
                Console.WriteLine(Game.IP);

                Game.Botnet.Add(Game.IP);

                Console.SetCursorPosition(curX, curY);

                Console.WriteLine("Added " + Game.IP + " To Botnet.");
            }
            else if (command == "pwn")
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine("Pwning In Progress...");

                string pwn = "Pwning - ";
                string space = "             ";

                int curX = Console.CursorLeft;
                int curY = Console.CursorTop;

                // At i = 100 the label is blanked instead of printed, so 0% to 99% are shown,
                // about ten seconds at 100 ms each.
                for (int i = 0; i <= 100; i++)
                {
                    if (i >= 100)
                    {
                        // Fixed row 6 and column BufferWidth minus 13 (the 9 characters of "Pwning
                        // - " plus 4) leave room for the longest label, "Pwning - 99%".
                        Console.SetCursorPosition(Console.BufferWidth - pwn.Length - 4, 6);
                        Console.WriteLine(space);
                        break;
                    }

                    Console.SetCursorPosition(Console.BufferWidth - pwn.Length - 4, 6);
                    Console.WriteLine(pwn + i.ToString() + "%");

                    Thread.Sleep(100);
                }

                Console.SetCursorPosition(curX, curY);
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("Target Pwned.");
            }
        }

        internal static bool isIp(string str)
        {
            byte tempForParsing;

            if (string.IsNullOrWhiteSpace(str)) return false;

            string[] splitValues = str.Split('.');
            if (splitValues.Length != 4) return false;

            return splitValues.All(r => byte.TryParse(r, out tempForParsing));
        }

        // Typed names are lower-cased, but the game's files keep their capitals: as on Windows, each
        // part of the path takes the name of the existing folder or file that differs only in case.
        // A ".." may climb, but not out of the folder it starts in or the machine it is on.
        internal static string findPath(string directory, string name)
        {
            // The starting folder is fixed before the walk and later used as one of the two
            // allowed roots.
            string start = Path.GetFullPath(directory + "/");
            // Empty parts are dropped, so "docs//a" acts like "docs/a", and a name of "/" has no
            // parts and gives back the starting folder.
            foreach (string part in name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string path = directory + "/" + part;
                // The case-blind search runs only when the exact path is missing; if nothing
                // matches, the typed part is kept, which lets create and readmsg make new files
                // under that name.
                if (!File.Exists(path) && !Directory.Exists(path) && Directory.Exists(directory))
                    path = Directory.GetFileSystemEntries(directory).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) ?? path;
                directory = path;
            }
            string full = Path.GetFullPath(directory + "/");
            // The walked path is returned without normalising, so it may still contain "..", and
            // null is returned when it lies under neither the starting folder nor the connected
            // machine's root.
            return full.StartsWith(start) || full.StartsWith(Path.GetFullPath(Environment.CurrentDirectory + "/Bin/Users/" + Game.IP + "/")) ? directory : null;
        }
    }
}
