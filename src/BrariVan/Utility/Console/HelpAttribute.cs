using System;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// An attribute type that provides command help information.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)] // decorates c# class (can't decorate properties)
    public sealed class HelpAttribute : Attribute
    {
        /// <summary>
        /// Set only in the constructor and exposed read-only.
        /// </summary>
        private string _description;

        /// <summary>
        /// The help description of a command.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Constructs the desired <see cref="HelpAttribute"/>.
        /// </summary>
        /// <param name="description">The help description of a command.</param>
        public HelpAttribute(string description)
        {
            _description = description;
        }
    }
}
