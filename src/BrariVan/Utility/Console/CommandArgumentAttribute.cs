using System;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// Marks a string property of a console command as one of its arguments. Ordered by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class CommandArgumentAttribute : Attribute, IComparable
    {
        private string _name;
        private string _help;

        /// <summary>
        /// Constructs the desired <see cref="CommandArgumentAttribute"/>.
        /// </summary>
        /// <param name="name">The name the argument is given as, name=value.</param>
        /// <param name="help">The help text of the argument.</param>
        public CommandArgumentAttribute(string name, string help)
        {
            _name = name;
            _help = help;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Help
        {
            get { return _help; }
        }

        /// <summary>
        /// Whether the command cannot run without this argument.
        /// </summary>
        public bool IsRequired { get; set; }

        public int CompareTo(object obj)
        {
            CommandArgumentAttribute other = (CommandArgumentAttribute)obj;
            return String.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
