/*
 * Formats console text for a command-line tool; the status methods also write a matching log
 * entry. Help output is built by reflection: general help lists the command names that
 * ConsoleCommandFactory finds in the given namespace and assembly, and per-command help reads the
 * HelpAttribute and argument attributes of the command's type. Status methods (executing, success,
 * failure, invalid command, error, exception) fill ConsoleResources templates and log at Info,
 * Error or Fatal. WriteLoggingMessages replays messages gathered by a LoggingListener, grouped by
 * level from Fatal down to Info.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using BrariVan.Utility.Common;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// Provides static methods for displaying console messages.
    /// </summary>
    internal static class ConsoleOutput
    {
        /// <summary>
        /// Produces one argument line: flag, name, then help text, as in "* path: Folder to scan".
        /// </summary>
        private const string ArgumentDescriptionFormat = "{0} {1}: {2}";
        private const string NoHelpForCommand = "No help available for command.";
        /// <summary>
        /// The required and optional flags are both one character wide, so argument names line up
        /// in the help list.
        /// </summary>
        private const string RequiredFlag = "*";
        private const string OptionalFlag = " ";
        private const string SeeLogFileForDetails = "See log file for details.";
        private const string ErrorHeading = "Error";
        private const string WarningHeading = "Warning";
        private const string InformationHeading = "Information";

        /// <summary>
        /// Writes generic console help information.
        /// </summary>
        public static void WriteConsoleHelp(bool includeHidden, string applicationName, string commandNamespace, string commandAssemblyName)
        {
            // The running executable's name is passed to the template so the usage text names the
            // program as it was launched.
            string processName = Process.GetCurrentProcess().ProcessName;
            string formattedCommandList = GetFormattedCommandList(includeHidden, commandNamespace, commandAssemblyName);
            string message = string.Format(ConsoleResources.ConsoleHelp, processName, applicationName, formattedCommandList);

            System.Console.WriteLine(message);
        }

        /// <summary>
        /// Writes help information for a specific command.
        /// </summary>
        public static void WriteCommandHelp(ConsoleCommand command)
        {
            // The lookup runs on the command's runtime type. HelpAttribute is declared Inherited,
            // so a subclass without its own attribute can still show its base class's help.
            HelpAttribute helpAttribute = (HelpAttribute)Attribute.GetCustomAttribute(command.GetType(), typeof(HelpAttribute));
            if (helpAttribute == null)
            {
                // With no HelpAttribute, neither a description nor an argument list is printed.
                System.Console.WriteLine(NoHelpForCommand);
                return;
            }

            string processName = Process.GetCurrentProcess().ProcessName;
            string commandName = command.Name;
            string commandHelpDescription = helpAttribute.Description;
            // The argument list is appended after the description and may be an empty string if no
            // argument has help text.
            string formattedArgumentList = GetFormattedArgumentList(command);
            string message = string.Format(ConsoleResources.ConsoleCommandHelp, processName, commandName, commandHelpDescription, formattedArgumentList);


            System.Console.WriteLine(message);
        }

        /// <summary>
        /// Writes a message that indicates the command name was incorrectly specified.
        /// </summary>
        /// <param name="commandName">The invalid command name.</param>
        public static void WriteInvalidCommand(string commandName)
        {
            string message = string.Format(ConsoleResources.ConsoleInvalidCommand, commandName, Process.GetCurrentProcess().ProcessName);
            System.Console.WriteLine(message);

            // An unknown command name is logged at Fatal level, not Error.
            Log.Fatal("Command {0} does not exist.", commandName);
        }

        /// <summary>
        /// Writes a message that indicates the command is executing.
        /// </summary>
        public static void WriteCommandExecuting(string commandName)
        {
            // The console text includes the active log file's full path, so the user knows where
            // the details of this run are written.
            string message = string.Format(ConsoleResources.ConsoleCommandExecuting, commandName, Log.LogManager.ActiveLoggingConfiguration.LogFileFullPath);
            System.Console.WriteLine(message);

            Log.Info("Command executing: {0}", commandName);
        }

        /// <summary>
        /// Writes a message that indicates the command failed.
        /// </summary>
        public static void WriteFailure(string commandName)
        {
            // The failure text names the log file and the process name, while the log only records
            // the command name.
            string message = string.Format(ConsoleResources.ConsoleFailure, commandName, Log.LogManager.ActiveLoggingConfiguration.LogFileFullPath, Process.GetCurrentProcess().ProcessName);
            System.Console.WriteLine(message);

            Log.Error("Command failed: {0}", commandName);
        }

        /// <summary>
        /// Writes a message that indicates the command succeeded.
        /// </summary>
        public static void WriteSuccess(string commandName)
        {
            string message = string.Format(ConsoleResources.ConsoleSuccess, commandName);
            System.Console.WriteLine(message);

            Log.Info("Command successful: {0}", commandName);
        }


        /// <summary>
        /// Writes an exception.
        /// </summary>
        public static void WriteException(Exception ex)
        {
            // Only the exception's Message reaches the console; the full exception object goes to
            // the log.
            string message = string.Format(ConsoleResources.ConsoleMessage, ErrorHeading, ex.Message);
            System.Console.WriteLine(message);

            Log.Fatal(ex);
        }

        /// <summary>
        /// Writes an error.
        /// </summary>
        public static void WriteError(string errorMessage)
        {
            string message = string.Format(ConsoleResources.ConsoleMessage, ErrorHeading, errorMessage);
            System.Console.WriteLine(message);

            // Plain error text is also logged at Fatal level, matching WriteException.
            Log.Fatal(errorMessage);
        }

        /// <summary>
        /// Writes logged messages to the console.
        /// </summary>
        public static void WriteLoggingMessages(LoggingListener loggingListener)
        {
            // Levels are written from most to least severe. Fatal and Error share the Error
            // heading, so the console cannot tell them apart.
            WriteLoggingMessages(loggingListener, LoggingLevel.Fatal, ErrorHeading);
            WriteLoggingMessages(loggingListener, LoggingLevel.Error, ErrorHeading);
            WriteLoggingMessages(loggingListener, LoggingLevel.Warn, WarningHeading);
            WriteLoggingMessages(loggingListener, LoggingLevel.Info, InformationHeading);
        }

        /// <summary>
        /// Writes logged messages to the console.
        /// </summary>
        private static void WriteLoggingMessages(LoggingListener loggingListener, LoggingLevel loggingLevel, string heading)
        {
            // Only levels that hold messages are read, so the MessagesByLevelClone lookup below
            // runs only for levels the listener reports.
            if (loggingListener.HasMessagesForLevel(loggingLevel))
            {
                foreach (LogMessage logMessage in loggingListener.MessagesByLevelClone[loggingLevel])
                {
                    string messageToWrite = null;

                    // The text falls back in order: the message, then the exception message, then
                    // a pointer to the log file. A message with empty text and exception text
                    // "Access denied" prints "Access denied".
                    if (ValueUtility.IsEmptyOrNullString(logMessage.Message))
                    {
                        if (ValueUtility.IsEmptyOrNullString(logMessage.ExceptionMessage))
                        {
                            messageToWrite = SeeLogFileForDetails;
                        }
                        else
                        {
                            messageToWrite = logMessage.ExceptionMessage;
                        }
                    }
                    else
                    {
                        messageToWrite = logMessage.Message;
                    }

                    string message = string.Format(ConsoleResources.ConsoleMessage, heading, messageToWrite);
                    System.Console.WriteLine(message);
                }
            }
        }

        /// <summary>
        /// Builds an unordered plain text list of custom attributes that represent a command's arguments.
        /// </summary>
        private static string GetFormattedArgumentList(ConsoleCommand command)
        {
            StringBuilder arguments = new StringBuilder();

            // The attributes come from the command itself; how they are gathered is up to
            // ConsoleCommand.
            CommandArgumentAttribute[] argumentAttributes = command.GetArgumentAttributes();

            // Array.Sort uses the attribute type's own comparison, so the displayed order follows
            // CommandArgumentAttribute's comparison.
            Array.Sort(argumentAttributes);

            foreach (CommandArgumentAttribute attribute in argumentAttributes)
            {
                // Arguments with null or empty Help are left out of the help text entirely.
                if (ValueUtility.IsNotEmptyOrNullString(attribute.Help))
                {
                    string flag = null;

                    if (attribute.IsRequired)
                    {
                        flag = RequiredFlag;
                    }
                    else
                    {
                        flag = OptionalFlag;
                    }

                    // An optional argument "path" with help "Folder to scan" becomes "  path:
                    // Folder to scan", because the one-space flag is followed by the format's
                    // separator space.
                    string info = string.Format(ArgumentDescriptionFormat, flag, attribute.Name, attribute.Help);
                    
                    arguments.AppendLine(info);
                }
            }

            // An empty string is returned when no argument qualifies.
            return arguments.ToString();
        }

        /// <summary>
        /// Builds an unordered plain text list of commands.
        /// </summary>
        private static string GetFormattedCommandList(bool includeHidden, string commandNamespace, string commandAssemblyName)
        {
            ConsoleCommandFactory commandFactory = new ConsoleCommandFactory(commandNamespace, commandAssemblyName);
            // The includeHidden flag is passed to the factory, which decides whether commands
            // marked hidden are listed.
            System.Collections.Generic.ICollection<Type> commandTypes = commandFactory.GetCommandTypes(includeHidden);

            StringList commandList = new StringList();

            foreach (Type type in commandTypes)
            {
                // Each command type is shown by the name ConsoleCommand derives for it, not by its
                // type name.
                string info = ConsoleCommand.GetCommandName(type);
                commandList.Add(info);
            }

            // Names are sorted before output, so the listing order does not depend on the order in
            // which the factory returns types.
            commandList.Sort();

            {
                StringBuilder commands = new StringBuilder();

                foreach (string info in commandList)
                {
                    // Each command name is indented by two spaces and ends with a line break.
                    commands.AppendLine("  " + info);
                }

                return commands.ToString();
            }
        }
    }
}
