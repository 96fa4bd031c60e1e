using System;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Represents logging marker.
    /// </summary>
    [Serializable]
    public class LoggingMarker
    {
        #region Members
        /// <summary>
        /// This name is what goes into the level marker text of each record built from a message
        /// that carries this marker.
        /// </summary>
        String _name;
        #endregion

        #region Construction
        /// <summary>
        /// Internal constructor
        /// </summary>
        protected LoggingMarker() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingMarker"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public LoggingMarker(String name)
        {
            // A null name is accepted; the message later records null as its level marker.
            _name = name;
        }
        #endregion

        #region Utility Methods
        #endregion

        #region Protected Methods
        #endregion

        #region Presentation Methods
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        {
            get { return _name; }
        }
        #endregion
    }
}
