using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// The base type of a console tool's commands. A command's arguments are its string properties
    /// marked with <see cref="CommandArgumentAttribute"/>.
    /// </summary>
    public abstract class ConsoleCommand
    {
        private const string CommandSuffix = "Command";

        /// <summary>
        /// The name the command is typed as.
        /// </summary>
        public string Name
        {
            get { return GetCommandName(GetType()); }
        }

        /// <summary>
        /// The class name without a trailing "Command", so ArchiveCommand is typed Archive.
        /// </summary>
        public static string GetCommandName(Type commandType)
        {
            string name = commandType.Name;
            if (name.EndsWith(CommandSuffix) && name.Length > CommandSuffix.Length)
            {
                name = name.Substring(0, name.Length - CommandSuffix.Length);
            }
            return name;
        }

        /// <summary>
        /// The argument attributes of the properties of the command's runtime type.
        /// </summary>
        public CommandArgumentAttribute[] GetArgumentAttributes()
        {
            List<CommandArgumentAttribute> attributes = new List<CommandArgumentAttribute>();
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                CommandArgumentAttribute attribute = (CommandArgumentAttribute)Attribute.GetCustomAttribute(property, typeof(CommandArgumentAttribute));
                if (attribute != null)
                {
                    attributes.Add(attribute);
                }
            }
            return attributes.ToArray();
        }

        /// <summary>
        /// Does the command's work.
        /// </summary>
        /// <returns>True on success, false on failure.</returns>
        public abstract bool Execute();
    }
}
