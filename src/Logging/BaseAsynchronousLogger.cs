using System.Collections;
using System.Threading;


namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Adds an optional in-memory queue with a pool-thread writer that calls the subclass's
    /// SynchronousWrite.
    /// </summary>
    internal abstract class BaseAsynchronousLogger : BaseLogger
    {
        bool _isAsynchronousLoggingEnabled;
        Queue _messageQueue;
        AsynchronousWriter _asynchWriter;


        internal bool IsAsynchronousLoggingEnabled
        {
            get
            {
                return _isAsynchronousLoggingEnabled;

            }
            // The first true assignment creates the queue and starts the writer; later ones keep
            // them. Setting false creates nothing and leaves any existing queue in place.
            set
            {
                _isAsynchronousLoggingEnabled = value;
                if (value && _asynchWriter == null)
                {
                    _messageQueue = new Queue();
                    _asynchWriter = new AsynchronousWriter(this, _messageQueue);
                    ThreadPool.QueueUserWorkItem(_asynchWriter.PooledThreadWrite);
                }

            }

        }


        public BaseAsynchronousLogger(LogManager logManager)
            :
            base(logManager)
        {
        }


        /// <summary>
        /// Writes the message to the in-memory queue
        /// </summary>
        /// <param name="message">The log message</param>
        public override void AsynchronousWrite(string message)
        {
            //no matter what the specifics are, write message to queue
            //it wakes up one thread to write the message
            //it then "dequeues" and passes the message, using the delegate, to the specific logger
            lock (_messageQueue)
            {
                // Enqueue and Pulse happen under the same lock the writer waits on, so the wake-up
                // cannot be lost. This throws if the queue was never created, that is, when
                // asynchronous logging was never enabled.
                _messageQueue.Enqueue(message);
                Monitor.Pulse(_messageQueue);

            }
        }


        /// <summary>
        /// Disposes the writer, which writes out what is queued and ends, before the queue is
        /// cleared.
        /// </summary>
        protected void BaseDisposeCore()
        {
            //dispose of the asynchronous writer
            if (_asynchWriter != null)
            {
                _asynchWriter.Dispose();
                _asynchWriter = null;
            }


            if (_messageQueue != null)
            {
                _messageQueue.Clear();
                _messageQueue = null;
            }
        }
    }


}
