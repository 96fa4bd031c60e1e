using System;
using System.Collections.Generic;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// List of logging levels.
    /// </summary>
    [Serializable]
    public class LoggingLevelCollection : List<LoggingLevel>
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingLevelCollection"/> class.
        /// </summary>
        public LoggingLevelCollection()
        {
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Adds the element.
        /// </summary>
        /// <param name="level">The level.</param>
        public void Add(LoggingLevel level)
        {
            // Contains uses Equals, so the list holds at most one entry per tag; a null or
            // repeated level is skipped without error.
            if (level != null && !Contains(level))
            {
                base.Add(level);
            }
        }
        /// <summary>
        /// Removes the element.
        /// </summary>
        /// <param name="level">The level.</param>
        public void Remove(LoggingLevel level)
        {
            // Removing a level that is absent or null does nothing rather than throwing.
            if (level != null && Contains(level))
            {
                base.Remove(level);
            }
        }
        #endregion

        #region Presentation
        #endregion
    }
}
