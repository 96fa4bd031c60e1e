using System;

namespace BrariVan.Utility.Console
{
    /// <summary>
    /// An attribute type that can be applied to console commands that need to be hidden.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)] // decorates c# class (can't decorate properties)
    public class HiddenAttribute : Attribute
    {
        /// <summary>
        /// Constructs the desired <see cref="HiddenAttribute"/>.
        /// </summary>
        public HiddenAttribute()
        {
        }
    }
}
