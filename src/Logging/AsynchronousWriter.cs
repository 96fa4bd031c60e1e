using System;
using System.Diagnostics;
using System.Collections;
using System.Threading;


namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Drains a shared queue on a pool thread and hands each message to the owning logger's
    /// SynchronousWrite. The queue object is also the lock and the Monitor signal, so every
    /// producer must lock and pulse this same instance.
    /// </summary>
    internal class AsynchronousWriter : IDisposable
    {
        BaseAsynchronousLogger _logger;
        Queue _messageQueue;

        bool _isDisposed;
        bool _isDisposing;

        public AsynchronousWriter(BaseAsynchronousLogger logger, Queue messageQueue)
        {
            _logger = logger;
            _messageQueue = messageQueue;
        }

        #region Internal methods

        // To be called from a multihreaded thread context
        internal void PooledThreadWrite(Object callArg)
        {
            Write();
        }

        /// <summary>
        /// Loops until disposal is requested. Each pass waits under the queue lock until the queue
        /// is non-empty, then writes the queued messages while still holding the lock.
        /// </summary>
        public void Write()
        {
            while (true)
            {
                // The flag is only read between passes and after a wake-up, so a thread blocked in
                // Monitor.Wait on an empty queue does not notice disposal on its own.
                if (_isDisposing)
                {
                    break;
                }
                try
                {
                    lock (_messageQueue)
                    {
                        //wait queue not empty
                        while (_messageQueue.Count == 0)
                        {
                            // The Wait sits in a while loop because a wake-up does not guarantee
                            // the queue is still non-empty. Wait releases the lock, so producers
                            // can enqueue while this thread is blocked.
                            Monitor.Wait(_messageQueue);
                        }

                        //get message from front of queue
                        if (_isDisposing)
                        {
                            break;
                        }
                        // Count shrinks with every Dequeue while messagesCount grows. With 4
                        // messages queued, only 2 are written in this pass and the other 2 are
                        // left for the next pass.
                        for (int messagesCount = 0; messagesCount < _messageQueue.Count; messagesCount++)
                        {
                            // The write runs while the queue lock is held, so producers block
                            // until it returns.
                            _logger.SynchronousWrite((string)_messageQueue.Dequeue()); //invoke delegate
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed write is reported to the Windows event log and the loop keeps
                    // running. That report uses _logger, which is cleared on dispose.
                    _logger.LogManager.LogWindowsEvent(EventLogEntryType.Error, "Could not write log message. Reason: " + e.Message, "AsynchronousWriter");
                }
            }

            _logger = null;
            _messageQueue = null;
        }

        #endregion


        #region IDispose implementation

        /// <summary>
        /// The finalizer passes false, so it only marks the object disposed and never touches other
        /// managed objects.
        /// </summary>
        ~AsynchronousWriter()
        {
            // Execute in destructor in case the user did not call Dispose to
            // make sure that resources are cleaned
            Dispose(false);
        }



        public void Dispose()
        {
            // Dispose managed and unmanaged resources
            Dispose(true);

            // Since Dispose(true) already did the cleanup, there is
            // no need for the garbage collector to call the destructor
            // (when using a destructor, the garbage collector requires two
            // passes at collecting the memory of the object)
            System.GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Setting this flag is what makes the Write loop exit at its next check.
                    _isDisposing = disposing;
                    ReleaseResources();
                }
            }
            _isDisposed = true;
        }

        #endregion


        #region Private methods

        private void ReleaseResources()
        {
            // Set to null all the objects holding references 
            _logger = null;
            // Once this is null, a running Write loop that reaches lock(_messageQueue) will throw,
            // and its catch block then dereferences _logger.
            _messageQueue = null;
        }

        #endregion
    }
}
