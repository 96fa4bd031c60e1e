using System;
using System.Diagnostics;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Defines logging levels.
    /// </summary>
    [Serializable]
    public sealed class LoggingLevel
    {
        #region Members
        /// <summary>
        /// Info level tag.
        /// </summary>
        public const string InfoLevelTag = "INFO";
        /// <summary>
        /// Trace level tag.
        /// </summary>
        public const string TraceLevelTag = "TRACE";
        /// <summary>
        /// Debug level tag.
        /// </summary>
        public const string DebugLevelTag = "DEBUG";
        /// <summary>
        /// Timing level tag.
        /// </summary>
        public const string TimingLevelTag = "TIME";
        /// <summary>
        /// Warn level tag.
        /// </summary>
        public const string WarnLevelTag = "WARN";
        /// <summary>
        /// Error leve tag.
        /// </summary>
        public const string ErrorLevelTag = "ERROR";
        /// <summary>
        /// Fatal level tag.
        /// </summary>
        public const string FatalLevelTag = "FATAL";

        /// <summary>
        /// Info logging level.
        /// </summary>
        public static readonly LoggingLevel Info = new LoggingLevel(InfoLevelTag);
        /// <summary>
        /// Trace logging level.
        /// </summary>
        public static readonly LoggingLevel Trace = new LoggingLevel(LoggingLevel.TraceLevelTag);
        /// <summary>
        /// Debug logging level.
        /// </summary>
        public static readonly LoggingLevel Debug = new LoggingLevel(LoggingLevel.DebugLevelTag);
        /// <summary>
        /// Timing logging level.
        /// </summary>
        public static readonly LoggingLevel Timing = new LoggingLevel(LoggingLevel.TimingLevelTag);
        /// <summary>
        /// Warn logging level.
        /// </summary>
        public static readonly LoggingLevel Warn = new LoggingLevel(LoggingLevel.WarnLevelTag);
        /// <summary>
        /// Error logging level.
        /// </summary>
        public static readonly LoggingLevel Error = new LoggingLevel(LoggingLevel.ErrorLevelTag);
        /// <summary>
        /// Fatal logging level.
        /// </summary>
        public static readonly LoggingLevel Fatal = new LoggingLevel(LoggingLevel.FatalLevelTag);

        /// <summary>
        /// Equality, hashing and the event log mapping all rest on this tag string, so two
        /// instances with the same tag count as the same level even when they are different
        /// objects.
        /// </summary>
        private String _level;
        #endregion

        #region Construction
        /// <summary>
        /// Parameterless so the type can be built without a tag; such an instance has a null tag,
        /// and GetHashCode on it throws until Level is set.
        /// </summary>
        internal LoggingLevel()
        {
        }
        /// <summary>
        /// Private so that outside code gets levels only through the static fields or Parse; each
        /// of those is built with one of the upper-case tags above.
        /// </summary>
        private LoggingLevel(String level)
        {
            _level = level;
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Gets the event log entry type.
        /// </summary>
        /// <returns></returns>
        public EventLogEntryType GetEventLogEntryType()
        {
            // Compares the raw tag, so Timing and any unknown or null tag fall to the default and
            // map to Information; only Warn, Error and Fatal change the entry type.
            switch (_level)
            {
                case InfoLevelTag:
                    return EventLogEntryType.Information;
                case TraceLevelTag:
                    return EventLogEntryType.Information;
                case DebugLevelTag:
                    return EventLogEntryType.Information;
                case WarnLevelTag:
                    return EventLogEntryType.Warning;
                case ErrorLevelTag:
                    return EventLogEntryType.Error;
                case FatalLevelTag:
                    return EventLogEntryType.Error;
                default:
                    return EventLogEntryType.Information;
            }
        }
        /// <summary>
        /// Parses the level string.
        /// </summary>
        /// <param name="levelString">The level string.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Thrown if logging level cannot be parsed.</exception>
        public static LoggingLevel Parse(String levelString)
        {
            if (ValueUtility.IsNotEmptyOrNullString(levelString))
            {
                // Parse accepts any case in any culture and surrounding spaces, so " warn " gives
                // Warn, but the tags it compares against must stay upper case.
                levelString = levelString.Trim().ToUpperInvariant();
                switch (levelString)
                {
                    case InfoLevelTag:
                        return LoggingLevel.Info;
                    case TraceLevelTag:
                        return LoggingLevel.Trace;
                    case DebugLevelTag:
                        return LoggingLevel.Debug;
                    case TimingLevelTag:
                        return LoggingLevel.Timing;
                    case WarnLevelTag:
                        return LoggingLevel.Warn;
                    case ErrorLevelTag:
                        return LoggingLevel.Error;
                    case FatalLevelTag:
                        return LoggingLevel.Fatal;
                }
            }
            // Reached for null, empty or unknown input alike; the message then holds the trimmed,
            // upper-cased text, or nothing when the input was null.
            throw new ArgumentException("Logging level specified could not be parsed: " + levelString);
        }
        /// <summary>
        /// Operator !=.
        /// </summary>
        /// <param name="levelA">The level A.</param>
        /// <param name="levelB">The level B.</param>
        /// <returns></returns>
        public static bool operator !=(LoggingLevel levelA, LoggingLevel levelB)
        {
            return !(levelA == levelB);
        }
        /// <summary>
        /// Operator ==.
        /// </summary>
        /// <param name="levelA">The level A.</param>
        /// <param name="levelB">The level B.</param>
        /// <returns></returns>
        public static bool operator ==(LoggingLevel levelA, LoggingLevel levelB)
        {
            // The reference check comes first so that two nulls compare equal and the same
            // instance never goes through ToString.
            if (Object.ReferenceEquals(levelA, levelB))
            {
                return true;
            }
            // The casts to object are needed here: comparing with == on LoggingLevel would call
            // this operator again and recurse without end.
            if ((object)levelA == null || (object)levelB == null)
            {
                return false;
            }
            // Compares tags by ordinal value, so a level built through the internal constructor
            // with Level set to "ERROR" equals LoggingLevel.Error.
            return levelA.ToString().Equals(levelB.ToString());
        }
        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (!(obj is LoggingLevel))
            {
                return false;
            }
            return Equals((LoggingLevel)obj);
        }
        /// <summary>
        /// Equals the specified checked level.
        /// </summary>
        /// <param name="checkedLevel">The checked level.</param>
        /// <returns></returns>
        public bool Equals(LoggingLevel checkedLevel)
        {
            // This goes through the overloaded ==, which gives a plain null check here without
            // recursing.
            if (checkedLevel == null)
            {
                return false;
            }
            // If this instance's tag is null, the result is false even against another level with
            // a null tag, unlike operator ==.
            return checkedLevel.ToString().Equals(_level);
        }
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Must agree with Equals, so it hashes the tag; a level whose tag is null throws here.
            return _level.GetHashCode();
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Level;
        }
        #endregion

        #region Presentation

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>The level.</value>
        public String Level
        {
            get { return _level; }
            // Changing the tag changes equality and the hash code, so a level must not be changed
            // while it is stored in a hashed collection.
            set { _level = value; }
        }
        #endregion
    }
}
