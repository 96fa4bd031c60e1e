using System;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Represents logging message.
    /// </summary>
    [Serializable]
    public class LogMessage 
    {
        /// <summary>
        /// Computed once per type, so every message shares the host name found when the type is
        /// first used.
        /// </summary>
        private static readonly String DEFAULT_REFERRER = SystemUtility.GetHostName();
        #region Members


        
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public String Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        public String Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        LoggingLevel _level;
        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public LoggingLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public String Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Gets or sets the level marker.
        /// </summary>
        /// <value>The level marker.</value>
        public String LevelMarker
        {
            get { return _levelMarker; }
            set { _levelMarker = value; }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public String Category
        {
            get { return _category; }
            set { _category = value; }
        }
        /// <summary>
        /// Fields default to empty strings, not null, so a message that was never filled in formats
        /// without null checks. The constructor can still store null in them.
        /// </summary>
        private String _id = String.Empty;
        private String _timestamp = String.Empty;
        private String _message = String.Empty;
        private String _levelMarker = String.Empty;
        private String _category = String.Empty;
        private String _timing = String.Empty;
        private String _originator = String.Empty;
        /// <summary>
        /// Captures the thread that builds the message, not the one that later writes it out.
        /// </summary>
        private Int32 _threadId = SystemUtility.CurrentThreadId;
        private String _referrer = DEFAULT_REFERRER;
        private String _exceptionMessage = String.Empty;
        private String _exceptionDetails = String.Empty;
        /// <summary>
        /// Gets or sets the timing.
        /// </summary>
        /// <value>The timing.</value>
        public String Timing
        {
            get { return _timing; }
            set { _timing = value; }
        }

        /// <summary>
        /// Gets or sets the originator.
        /// </summary>
        /// <value>The originator.</value>
        public String Originator
        {
            get { return _originator; }
            set { _originator = value; }
        }

        /// <summary>
        /// Gets or sets the thread id.
        /// </summary>
        /// <value>The thread id.</value>
        public Int32 ThreadId
        {
            get { return _threadId; }
            set { _threadId = value; }
        }

        /// <summary>
        /// Gets or sets the referrer.
        /// </summary>
        /// <value>The referrer.</value>
        public String Referrer
        {
            get { return _referrer; }
            set { _referrer = value; }
        }

        /// <summary>
        /// Gets or sets the exception message.
        /// </summary>
        /// <value>The exception message.</value>
        public String ExceptionMessage
        {
            get { return _exceptionMessage; }
            set { _exceptionMessage = value; }
        }

        /// <summary>
        /// Gets or sets the exception details.
        /// </summary>
        /// <value>The exception details.</value>
        public String ExceptionDetails
        {
            get { return _exceptionDetails; }
            set { _exceptionDetails = value; }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessage"/> class.
        /// </summary>
        public LogMessage() : base() 
        {
            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessage"/> class.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="marker">The marker.</param>
        /// <param name="category">The category.</param>
        /// <param name="message">The message.</param>
        /// <param name="originator">The originator.</param>
        /// <param name="timing">The timing.</param>
        /// <param name="exceptionMessage">The exception message.</param>
        /// <param name="exceptionDetails">The exception details.</param>
        public LogMessage(LoggingLevel level, LoggingMarker marker, LoggingCategory category, String message, String originator , String timing, String exceptionMessage, String exceptionDetails)
        {
            // Level is stored even when it is null; LogManager.Log then throws when it compares
            // the level.
            this.Level = level;
            this.Message = message;
            this.Timing = timing;
            this.Originator = originator;
            if (marker != null)
            {
                this.LevelMarker = marker.Name;
            }
            if (category != null)
            {
                this.Category = category.Name;
            }

            this.ExceptionMessage = exceptionMessage;
            this.ExceptionDetails = exceptionDetails;
            
        }
        #endregion
    }
}
