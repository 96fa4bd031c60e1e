using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// Finds and creates the console commands of one namespace in one assembly.
    /// </summary>
    public class ConsoleCommandFactory
    {
        private string _commandNamespace;
        private string _commandAssemblyName;

        public ConsoleCommandFactory(string commandNamespace, string commandAssemblyName)
        {
            _commandNamespace = commandNamespace;
            _commandAssemblyName = commandAssemblyName;
        }

        /// <summary>
        /// The concrete command types of the namespace; hidden ones only when asked.
        /// </summary>
        public ICollection<Type> GetCommandTypes(bool includeHidden)
        {
            List<Type> commandTypes = new List<Type>();
            foreach (Type type in Assembly.Load(_commandAssemblyName).GetTypes())
            {
                if (type.Namespace == _commandNamespace && !type.IsAbstract && typeof(ConsoleCommand).IsAssignableFrom(type)
                    && (includeHidden || !type.IsDefined(typeof(HiddenAttribute), true)))
                {
                    commandTypes.Add(type);
                }
            }
            return commandTypes;
        }

        /// <summary>
        /// Creates the command typed as commandName, hidden ones included; null when there is none.
        /// </summary>
        public ConsoleCommand CreateCommand(string commandName)
        {
            foreach (Type type in GetCommandTypes(true))
            {
                if (String.Equals(ConsoleCommand.GetCommandName(type), commandName, StringComparison.OrdinalIgnoreCase))
                {
                    return (ConsoleCommand)Activator.CreateInstance(type);
                }
            }
            return null;
        }
    }
}
