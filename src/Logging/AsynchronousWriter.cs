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
        bool _isFinished;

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
        /// Loops until disposal is requested and the queue is empty. Each pass waits under the
        /// queue lock until the queue is non-empty or disposal is requested, then writes the queued
        /// messages while still holding the lock.
        /// </summary>
        public void Write()
        {
            while (true)
            {
                try
                {
                    lock (_messageQueue)
                    {
                        //wait queue not empty
                        while (_messageQueue.Count == 0 && !_isDisposing)
                        {
                            // The Wait sits in a while loop because a wake-up does not guarantee
                            // the queue is still non-empty. Wait releases the lock, so producers
                            // can enqueue while this thread is blocked. Dispose pulses it too.
                            Monitor.Wait(_messageQueue);
                        }

                        // Disposal ends the loop only once everything queued has been written.
                        if (_messageQueue.Count == 0)
                        {
                            break;
                        }
                        // Every message queued is written in this pass.
                        while (_messageQueue.Count > 0)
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
                    // running.
                    _logger.LogManager.LogWindowsEvent(EventLogEntryType.Error, "Could not write log message. Reason: " + e.Message, "AsynchronousWriter");
                }
            }

            lock (_messageQueue)
            {
                // Tells Dispose that everything queued has been written.
                _isFinished = true;
                Monitor.PulseAll(_messageQueue);
            }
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
                    // Setting this flag and waking the writer makes the Write loop write out what
                    // is queued and exit; Dispose returns once it has.
                    lock (_messageQueue)
                    {
                        _isDisposing = disposing;
                        Monitor.PulseAll(_messageQueue);
                        while (!_isFinished)
                        {
                            Monitor.Wait(_messageQueue);
                        }
                    }
                    ReleaseResources();
                }
            }
            _isDisposed = true;
        }

        #endregion


        #region Private methods

        private void ReleaseResources()
        {
            // Set to null all the objects holding references; the Write loop has ended by now.
            _logger = null;
            _messageQueue = null;
        }

        #endregion
    }
}
