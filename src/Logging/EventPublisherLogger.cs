/*
 * Sends log messages to Log.PublishLogEvent through the base class's queue. Write queues a message
 * and the writer thread later calls SynchronousWrite. Both steps check IsEventPublishingEnabled,
 * so a message queued while publishing was on is dropped if the flag is switched off before it is
 * dequeued.
 */
using BrariVan.Utility.Common;

namespace BrariVan.Utility.Common.Logging
{
    internal class EventPublisherLogger : BaseAsynchronousLogger
    {
        private bool _isEventPublishingEnabled;

        public bool IsEventPublishingEnabled
        {
            set
            {
                _isEventPublishingEnabled = value;
            }

            get
            {
                return _isEventPublishingEnabled;
            }

        }


        public EventPublisherLogger(LogManager logManager)
            :
            base(logManager)
        {

        }


        #region BaseLogger implementation

        public override void Write(LoggingLevel loggingLevel, string message)
        {
            if (this.IsEventPublishingEnabled)
            {
                AsynchronousWrite(message);
            }
        }

        public override void SynchronousWrite(string message)
        {
            // Checked again here because the flag may have changed since Write queued the message.
            if (this.IsEventPublishingEnabled)
            {
                Log.PublishLogEvent(message);
            }
        }

		#endregion


        protected override void DisposeCore()
        {
            BaseDisposeCore();
        }
    }
}
