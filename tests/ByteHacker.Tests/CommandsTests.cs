using System;
using System.IO;
using Xunit;

namespace ByteHacker.Tests {
    public class CommandsTests {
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
    }
}
