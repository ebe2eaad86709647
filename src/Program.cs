/*
 * Starts the game by handing control to Game.Boot at launch.
 */
namespace ByteHacker {
    class Program {
        static void Main(string[] args) {
            Game.Boot();
        }
    }
}
