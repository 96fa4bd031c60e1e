/*
 * Sends log messages to a RemotePublisher through the base class's queue. Write queues a message
 * only while remote publishing is enabled, and SynchronousWrite, run when the message is dequeued,
 * checks the flag again before publishing. The publisher is created on first use.
 */
namespace BrariVan.Utility.Common.Logging
{
    internal class RemotePublisherLogger : BaseAsynchronousLogger
    {
        private RemotePublisher _remotePublisher;
        /// <summary>
        /// Guards only the lazy creation of the publisher and is separate from the message-queue
        /// lock, so creating it does not hold up enqueuing.
        /// </summary>
        private object _remotePublisherLock = new object();
        private bool _isRemotePublishingEnabled;

        public RemotePublisher RemotePublisher
        {
            get
            {
                // Created lazily on first use, under a lock so that only one is ever created.
                lock (_remotePublisherLock)
                {
                    if (_remotePublisher == null)
                    {
                        _remotePublisher = new RemotePublisher();
                    }
                    return _remotePublisher;
                }
            }
        }

        public bool IsRemotePublishingEnabled
        {
            set
            {
                _isRemotePublishingEnabled = value;
            }

            get
            {
                return _isRemotePublishingEnabled;
            }

        }

        public RemotePublisherLogger(LogManager logManager)
            :
            base(logManager)
        {

        }


        #region BaseLogger implementation

        public override void Write(LoggingLevel loggingLevel, string message)
        {
            if (this.IsRemotePublishingEnabled)
            {
                AsynchronousWrite(message);
            }
        }

        public override void SynchronousWrite(string message)
        {
            if (this.IsRemotePublishingEnabled)
            {
                // Reading the property here creates the publisher on the first published message
                // rather than at construction.
                RemotePublisher.PublishMessage(message);
            }
        }

		#endregion


        protected override void DisposeCore()
        {
            BaseDisposeCore();
        }

    }
}
