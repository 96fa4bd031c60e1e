/*
 * Carries one already formatted log message as event data; the constructor stores it through
 * FormattedMessage, which a handler can still replace.
 */
using System;

namespace BrariVan.Utility.Common.Logging
{
    public class EventPublisherLoggerEventArgs : EventArgs
    {
        private string _formattedLogMessage;

        public string FormattedMessage
        {
            get { return _formattedLogMessage; }
            set { _formattedLogMessage = value; }
        }

        public EventPublisherLoggerEventArgs(string formattedLogMessage)
        {
            FormattedMessage = formattedLogMessage;
        }
    }
}
