/*
 * Fans each published log message out to registered RemoteConsumer instances. Register and
 * unregister change a shared list under a lock on that list. Publish takes a snapshot under the
 * same lock and calls the consumers outside it, so registrations can change while delivery is in
 * progress.
 */
using System.Collections.Generic;

namespace BrariVan.Utility.Common.Logging
{
    /// <summary>
    /// Hands each published log message to every registered remote consumer.
    /// </summary>
    public class RemotePublisher
    {
        private List<RemoteConsumer> _consumers = new List<RemoteConsumer>();

        public void RegisterConsumer(RemoteConsumer remoteConsumer)
        {
            lock (_consumers)
            {
                // Registering the same consumer twice leaves it in the list once, so it receives
                // each message once.
                if (!_consumers.Contains(remoteConsumer))
                {
                    _consumers.Add(remoteConsumer);
                }
            }
        }

        public void UnregisterConsumer(RemoteConsumer remoteConsumer)
        {
            lock (_consumers)
            {
                _consumers.Remove(remoteConsumer);
            }
        }

        public void PublishMessage(string message)
        {
            RemoteConsumer[] consumers;
            lock (_consumers)
            {
                // The array copy lets a consumer register or unregister during delivery without
                // altering the collection being enumerated. An exception thrown by a consumer
                // leaves this method, so consumers later in the snapshot do not receive that
                // message.
                consumers = _consumers.ToArray();
            }

            foreach (RemoteConsumer consumer in consumers)
            {
                consumer.ReceiveMessage(message);
            }
        }
    }
}
