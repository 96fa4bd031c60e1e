using BrariVan.Utility.Console;

namespace ConsoleExample
{
    /// <summary>
    /// A console tool built on the library: its commands live in ConsoleExample.Commands.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            return ConsoleCommandRunner.Run(args, "Console Example: archives folders.", "ConsoleExample.Commands", "ConsoleExample");
        }
    }
}
