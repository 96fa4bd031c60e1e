/*
 * Hosts a .NET Remoting endpoint that receives log messages sent from other processes and passes
 * each one into this listener. Create validates the port, builds the listener, sets both message
 * timeouts and starts it. Starting creates a nested consumer, registers the channel, hands the
 * consumer to Log and switches remote publishing on. Stopping undoes the Log registration. A
 * static count shared by every instance makes sure that only the last listener to stop switches
 * publishing off.
 */
using System;
using System.Threading;
using BrariVan.Utility.Common.Logging;

namespace BrariVan.Utility.Common.Logging
{
    #region RemoteLoggingListener Class

    public class RemoteLoggingListener : LoggingListener, IDisposable
    {
        #region Constants

        /// <summary>
        /// Every listener registers under this one name. RemoteConsumer.RegisterChannel returns
        /// early when a channel with that name already exists, so all listeners in a process share
        /// the first channel's type and port.
        /// </summary>
        public const string  LoggingChannelName = "LoggingListenerChannel";

        #endregion
        #region Fields

        /// <summary>
        /// These are defaults only; the constructor always overwrites both fields with the values
        /// passed to Create.
        /// </summary>
        RemoteConsumerChannelType _remotingChannelType = RemoteConsumerChannelType.IPC;
        int                       _remotingPort        = LoggingConstants.DefaultLoggingRemotingPort;
        LoggingRemoteConsumer     _remoteLoggingConsumer;
        /// <summary>
        /// Counts started listeners across all instances and threads, which is why it is static and
        /// only changed through Interlocked.
        /// </summary>
        static int                _listeningCount;

        #endregion
        #region Properties 

        public RemoteConsumerChannelType RemotingChannelType
        {
            get
            {
                return _remotingChannelType;
            }

            set
            {
                _remotingChannelType = value;
            }
        }

        public int RemotingPort
        {
            get
            {
                return _remotingPort;
            }

            // The setter is private, so the port is fixed once the constructor has run.
            private set
            {
                _remotingPort = value;
            }
        }

        /// <summary>
        /// Set in StartListeningCore and kept so that StopListeningCore unregisters the same
        /// instance it registered.
        /// </summary>
        LoggingRemoteConsumer RemoteLoggingConsumer
        {
            get
            {
                return _remoteLoggingConsumer;
            }

            set
            {
                _remoteLoggingConsumer = value;
            }
        }

        #endregion

        #region Class methods

        /// <summary>
        /// Each shorter overload forwards to the full Create, filling in the default port, IPC and
        /// the default wait time.
        /// </summary>
        public static RemoteLoggingListener Create()
        {
            return Create(null, LoggingConstants.DefaultLoggingRemotingPort, RemoteConsumerChannelType.IPC, LoggingConstants.DefaultMaxWaitForLogMessageMilliseconds);
        }

        public static RemoteLoggingListener Create(int maxWaitForLogMessageTimeout)
        {
            return Create(null, LoggingConstants.DefaultLoggingRemotingPort, RemoteConsumerChannelType.IPC, maxWaitForLogMessageTimeout);
        }

        public static RemoteLoggingListener Create(StringList inclusionFilter)
        {
            return Create(inclusionFilter, LoggingConstants.DefaultLoggingRemotingPort, RemoteConsumerChannelType.IPC, LoggingConstants.DefaultMaxWaitForLogMessageMilliseconds);
        }

        public static RemoteLoggingListener Create(StringList        inclusionFilter,
                                                   int               loggingRemotingPort)
        {
            return Create(inclusionFilter, loggingRemotingPort, RemoteConsumerChannelType.IPC, LoggingConstants.DefaultMaxWaitForLogMessageMilliseconds);
        }

        /// <summary>
        /// For example, Create(5000) gives no filter, the default port, IPC, and 5000 ms for both
        /// the begin and end waits.
        /// </summary>
        public static RemoteLoggingListener Create(StringList               inclusionFilter,
                                                   int                      loggingRemotingPort,
                                                   RemoteConsumerChannelType remotingChannelType, 
                                                   int                      maxWaitForLogMessageTimeout)
        {
            // The port is checked here so that no listener is built for a bad port;
            // RegisterChannel would otherwise reject it only when listening starts.
            if (loggingRemotingPort <= 0)
            {
                throw new ArgumentException("Logging remoting port must be a positive value greater than 0");
            }

            RemoteLoggingListener listener    = new RemoteLoggingListener(inclusionFilter, loggingRemotingPort, remotingChannelType);

            listener.WaitForBeginMessageTimeout = maxWaitForLogMessageTimeout;
            listener.WaitForEndMessageTimeout   = maxWaitForLogMessageTimeout;

            // The caller always receives a listener that has already started.
            listener.StartListening();

            return listener;
        }

        #endregion
        #region Constructor

        /// <summary>
        /// The constructor is protected, so outside code obtains instances through Create, which
        /// also starts them.
        /// </summary>
        protected RemoteLoggingListener(StringList        inclusionFilter,
                                      int               loggingRemotingPort,
                                      RemoteConsumerChannelType remotingChannelType) : base(inclusionFilter)
        {
            RemotingPort        = loggingRemotingPort;
            RemotingChannelType = remotingChannelType;
        }

        #endregion

        #region Abstract implementation

        /// <summary>
        /// The channel is registered before the consumer is given to Log, and the count is raised
        /// before publishing is enabled, so a concurrent stop cannot drop the count to zero while
        /// this listener is live.
        /// </summary>
        protected override void StartListeningCore()
        {
            RemoteLoggingConsumer = new LoggingRemoteConsumer(this);
            RemoteLoggingConsumer.RegisterChannel(RemotingChannelType,
                                                  LoggingChannelName,
                                                  RemotingPort);            
            
            //   -- Register our local Log instance with the remote consumer instance
            Log.RegisterRemoteConsumer(RemoteLoggingConsumer);
            Interlocked.Increment(ref _listeningCount);
            Log.EnableRemotePublishing(true);
        }

        /// <summary>
        /// Unregistration sits in the try so the shared count is always decremented, even if
        /// Log.UnregisterRemoteConsumer throws.
        /// </summary>
        protected override void StopListeningCore()
        {
            try
            {
                Log.UnregisterRemoteConsumer(RemoteLoggingConsumer);
            }
            finally
            {
                // Publishing is switched off globally, so only when no other listener is still on.
                if (Interlocked.Decrement(ref _listeningCount) == 0)
                {
                    Log.EnableRemotePublishing(false);
                }
            }
        }
        
        #endregion

        #region LoggingRemoteConsumer class

        /// <summary>
        /// This consumer is the remotable object reached through the channel. It holds the listener
        /// that created it so that incoming messages are delivered to that listener.
        /// </summary>
        class LoggingRemoteConsumer : RemoteConsumer
        {
            RemoteLoggingListener _remoteListener;

            public LoggingRemoteConsumer(RemoteLoggingListener remoteListener)
            {
                _remoteListener = remoteListener; 
            }

            /// <summary>
            /// Called for every formatted message that arrives over the channel; it forwards the
            /// text unchanged.
            /// </summary>
            public  override void ReceiveMessage(string formattedMessage)
            {
                _remoteListener.ReceiveFormattedMessage(formattedMessage);
            }
        }
        
        #endregion
    }
    
    #endregion
}
