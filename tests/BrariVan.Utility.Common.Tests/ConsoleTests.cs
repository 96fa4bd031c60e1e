/*
 * Test command types plus tests that drive ConsoleCommandRunner and ConsoleCommandFactory end to
 * end. The commands live in their own namespace, and the runner is pointed at that namespace and
 * this test assembly. Each command records what it ran in the shared static LastRun, which the Run
 * helper clears before every call. The helper redirects Console.Out to capture everything the
 * runner prints and restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using BrariVan.Utility.Common.Logging;
using BrariVan.Utility.Common.Tests.Commands;
using BrariVan.Utility.Console;
using Xunit;

namespace BrariVan.Utility.Common.Tests.Commands
{
    /// <summary>
    /// Being abstract, this type is not offered as a command: the factory test lists only Fail,
    /// Greet and Throw (plus Secret when hidden types are included).
    /// </summary>
    public abstract class BaseTestCommand : ConsoleCommand
    {
        /// <summary>
        /// Static and shared by every test command. A null value after a run shows that no command
        /// executed.
        /// </summary>
        public static string LastRun;
    }

    [Help("Greets someone.")]
    public class GreetCommand : BaseTestCommand
    {
        /// <summary>
        /// The argument name comes from the attribute ("name"), not from the property name Name2.
        /// </summary>
        [CommandArgument("name", "Who to greet.", IsRequired = true)]
        public string Name2 { get; set; }

        [CommandArgument("loud", "Shout.")]
        public string Loud { get; set; }

        public override bool Execute()
        {
            // Loud stays null unless "loud" or "-loud" is passed, so LastRun tells the two cases
            // apart, e.g. "Ann" or "Ann loud".
            LastRun = Name2 + (Loud == null ? "" : " loud");
            Log.Info("Hello {0}", Name2);
            Log.Warn("Careful");
            return true;
        }
    }

    public class FailCommand : BaseTestCommand
    {
        public override bool Execute()
        {
            Log.Error("It failed");
            return false;
        }
    }

    public class ThrowCommand : BaseTestCommand
    {
        public override bool Execute()
        {
            throw new InvalidOperationException("Thrown here");
        }
    }

    /// <summary>
    /// Hidden keeps this command out of the help listing, but the runner can still execute it by
    /// name, as the last check in the runner test shows.
    /// </summary>
    [Hidden]
    public class SecretCommand : BaseTestCommand
    {
        public override bool Execute()
        {
            LastRun = "secret";
            return true;
        }
    }
}

namespace BrariVan.Utility.Common.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// SetOut is undone in finally even when Run throws, so later tests write to the real
        /// console. The output parameter is filled in the same finally block.
        /// </summary>
        private static int Run(out string output, params string[] args)
        {
            StringWriter console = new StringWriter();
            TextWriter originalOut = System.Console.Out;
            System.Console.SetOut(console);
            BaseTestCommand.LastRun = null;
            try
            {
                return ConsoleCommandRunner.Run(args, "Test tool", typeof(GreetCommand).Namespace, typeof(GreetCommand).Assembly.GetName().Name);
            }
            finally
            {
                System.Console.SetOut(originalOut);
                output = console.ToString();
            }
        }

        [Fact]
        public void RunnerShowsHelpAndRunsCommands()
        {
            string output;
            Assert.Equal(0, Run(out output));
            Assert.Contains("Test tool", output);
            // Line endings are normalised on both sides so the expected listing matches on any
            // platform. Commands are expected to be listed in name order.
            Assert.Contains("Commands:\r\n  Fail\r\n  Greet\r\n  Throw\r\n".Replace("\r\n", Environment.NewLine), output.Replace("\r\n", Environment.NewLine));
            Assert.DoesNotContain("Secret", output);

            Assert.Equal(0, Run(out output, "help", "greet"));
            Assert.Contains("Greets someone.", output);
            // Help is expected to list arguments in name order with required ones marked by "*".
            Assert.Contains("  loud: Shout." + Environment.NewLine + "* name: Who to greet.", output);

            Assert.Equal(1, Run(out output, "Nope"));
            Assert.Contains("Error: Command Nope does not exist.", output);

            Assert.Equal(0, Run(out output, "Greet", "NAME=Ann", "-loud"));
            Assert.Equal("Ann loud", BaseTestCommand.LastRun);
            string[] lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Lines starting with "Log file" are dropped before comparing. The expected order puts
            // the warning ahead of the info message, even though Execute logged them the other way
            // round.
            Assert.Equal(new[] { "Command: Greet", "Warning: Careful", "Information: Hello Ann", "Command: Greet succeeded." }, lines.Where(line => !line.StartsWith("Log file")));

            // The "-name=Bo" form is matched through the option-marker lookup.
            Assert.Equal(0, Run(out output, "Greet", "-name=Bo"));
            Assert.Equal("Bo", BaseTestCommand.LastRun);

            Assert.Equal(1, Run(out output, "Greet", "loud=yes"));
            Assert.Null(BaseTestCommand.LastRun);
            // The missing-argument error must come first, followed by the command help, and the
            // command must not have run.
            Assert.StartsWith("Error: Required argument 'name' is missing." + Environment.NewLine + "Command: ", output);

            Assert.Equal(1, Run(out output, "fail"));
            Assert.Contains("Error: It failed", output);
            Assert.Contains("Command: Fail failed.", output);

            Assert.Equal(1, Run(out output, "Throw"));
            Assert.Contains("Error: Thrown here", output);
            Assert.Contains("Command: Throw failed.", output);

            Assert.Equal(0, Run(out output, "Secret"));
            Assert.Equal("secret", BaseTestCommand.LastRun);
        }

        [Fact]
        public void FactoryFindsConcreteCommandsOfTheNamespace()
        {
            ConsoleCommandFactory factory = new ConsoleCommandFactory(typeof(GreetCommand).Namespace, typeof(GreetCommand).Assembly.GetName().Name);

            Assert.Equal(new[] { "Fail", "Greet", "Throw" }, factory.GetCommandTypes(false).Select(ConsoleCommand.GetCommandName).OrderBy(name => name));
            Assert.Equal(new[] { "Fail", "Greet", "Secret", "Throw" }, factory.GetCommandTypes(true).Select(ConsoleCommand.GetCommandName).OrderBy(name => name));
            Assert.Empty(new ConsoleCommandFactory("BrariVan.Utility.Common.Tests", typeof(GreetCommand).Assembly.GetName().Name).GetCommandTypes(true));
        }
    }
}
