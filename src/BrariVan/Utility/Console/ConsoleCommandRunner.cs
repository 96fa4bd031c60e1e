/*
 * Entry point that a console tool's Main calls. Run parses the arguments case-insensitively, picks
 * a command by its first positional argument and shows general or per-command help. It then copies
 * named argument values onto the command's attributed string properties and hands the command to
 * Execute. Execute collects log messages through an EventLoggingListener while the command runs,
 * prints them, and maps the outcome to an exit code of 0 or 1. Log.Initialize must run before a
 * command executes so that the command's logging reaches the listener.
 */
using System;
using System.Reflection;
using BrariVan.Utility.Common;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// Runs a console tool: a tool's Main passes its arguments here and returns the result.
    /// </summary>
    public static class ConsoleCommandRunner
    {
        private const string HelpCommandName = "help";
        /// <summary>
        /// Keys under which the parser stores positional values: "1" holds the command name and "2"
        /// holds the command that "help" should describe.
        /// </summary>
        private const string CommandNameKey = "1";
        private const string HelpTargetKey = "2";
        /// <summary>
        /// Lets an argument be written either as "name=value" or "-name=value". Both forms look up
        /// the same property.
        /// </summary>
        private const string OptionMarker = "-";
        private const string MissingRequiredArgument = "Required argument '{0}' is missing.";

        /// <summary>
        /// Starts logging from the tool's config, then shows help or runs the command that the first
        /// positional argument names.
        /// </summary>
        /// <returns>0 on success or help, non-zero otherwise.</returns>
        public static int Run(string[] args, string applicationName, string commandNamespace, string commandAssemblyName)
        {
            Log.Initialize();

            CommandArgumentsDictionary arguments = CommandArguments.Parse(args, StringComparer.OrdinalIgnoreCase);
            ConsoleCommandFactory commandFactory = new ConsoleCommandFactory(commandNamespace, commandAssemblyName);

            string commandName;
            arguments.TryGetValue(CommandNameKey, out commandName);
            // The comparison is case-insensitive, so "HELP" or "Help" also shows help. A null
            // commandName compares as not equal.
            bool isHelp = String.Equals(commandName, HelpCommandName, StringComparison.OrdinalIgnoreCase);
            // "help X" falls through to create X and prints only its help (see isHelp below). A
            // bare "help", or no command at all, prints the general listing and exits with 0.
            if (isHelp && arguments.ContainsKey(HelpTargetKey))
            {
                commandName = arguments[HelpTargetKey];
            }
            else if (isHelp || ValueUtility.IsEmptyOrNullString(commandName))
            {
                ConsoleOutput.WriteConsoleHelp(false, applicationName, commandNamespace, commandAssemblyName);
                return 0;
            }

            ConsoleCommand command = commandFactory.CreateCommand(commandName);
            // The factory returns null for a name it cannot match. The user gets an error and exit
            // code 1, and nothing is executed.
            if (command == null)
            {
                ConsoleOutput.WriteInvalidCommand(commandName);
                return 1;
            }
            if (isHelp)
            {
                ConsoleOutput.WriteCommandHelp(command);
                return 0;
            }

            // Only properties that carry CommandArgumentAttribute take part. Because the
            // dictionary ignores case, "NAME=Ann" fills the "name" argument. SetValue passes a
            // string, so an attributed property has to accept a string.
            foreach (PropertyInfo property in command.GetType().GetProperties())
            {
                CommandArgumentAttribute attribute = (CommandArgumentAttribute)Attribute.GetCustomAttribute(property, typeof(CommandArgumentAttribute));
                string value;
                if (attribute == null)
                {
                    continue;
                }
                if (arguments.TryGetValue(attribute.Name, out value) || arguments.TryGetValue(OptionMarker + attribute.Name, out value))
                {
                    property.SetValue(command, value, null);
                }
                else if (attribute.IsRequired)
                {
                    ConsoleOutput.WriteError(String.Format(MissingRequiredArgument, attribute.Name));
                    ConsoleOutput.WriteCommandHelp(command);
                    return 1;
                }
            }

            return Execute(command);
        }

        /// <summary>
        /// The command runs inside the listener's using block. Its log messages are therefore
        /// captured, stopped and printed before any exception or the final success or failure line.
        /// The exception is stored instead of rethrown, so the listener is always stopped and
        /// disposed. A throwing command leaves success false and exits with 1.
        /// </summary>
        private static int Execute(ConsoleCommand command)
        {
            bool success = false;
            Exception exception = null;

            ConsoleOutput.WriteCommandExecuting(command.Name);
            using (EventLoggingListener loggingListener = EventLoggingListener.Create())
            {
                try
                {
                    success = command.Execute();
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                loggingListener.StopListening();
                ConsoleOutput.WriteLoggingMessages(loggingListener);
            }

            if (exception != null)
            {
                ConsoleOutput.WriteException(exception);
            }
            if (success)
            {
                ConsoleOutput.WriteSuccess(command.Name);
                return 0;
            }
            ConsoleOutput.WriteFailure(command.Name);
            return 1;
        }
    }
}
