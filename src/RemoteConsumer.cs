/*
 * Base class for objects that receive string messages over .NET Remoting. Subclasses implement
 * ReceiveMessage, and RegisterChannel opens a server channel of the chosen type that uses a binary
 * formatter. Channels are registered process-wide, at most once per name.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels.Http;


namespace BrariVan.Utility.Common
{
    /// <summary>
    /// The debugger treats this class as non-user code and steps over it.
    /// </summary>
    [DebuggerNonUserCode]
    public abstract class RemoteConsumer : MarshalByRefObject
    {
        #region Constants
        const string DefaultRemoteChannelName   = "RemoteConsumerChannel";
        #endregion

        public abstract void ReceiveMessage(string message);         
        
        /// <summary>
        /// Throws for a port of zero or less, and an empty name falls back to the default. If a
        /// channel with the same name is already registered, the method returns without checking
        /// its type or port.
        /// </summary>
        public void RegisterChannel(RemoteConsumerChannelType channelType, string channelName, int portNumber)
        {
            if (portNumber <= 0)
            {
                throw new Exception("Invalid remoting channel value: " + portNumber);
            }

            if (ValueUtility.IsEmptyOrNullString(channelName))
            {
                channelName = DefaultRemoteChannelName; 
            }
            
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
            {
                if (channel.ChannelName.Equals(channelName))
                {
                    return;  // Channel already registered
                }
            }
            
            System.Collections.IDictionary properties = new System.Collections.Hashtable();
            properties["name"] = channelName;
            properties["port"] = portNumber.ToString();
            
            System.Collections.IDictionary formatterProperties = new System.Collections.Hashtable();
            // Keeps the server-side binary formatter at the Low deserialization level rather than
            // Full.
            formatterProperties["typeFilterLevel"] = "Low";
            
            IChannel channelToRegister = null;
            BinaryServerFormatterSinkProvider binaryServerFormatterSinkProvider = new BinaryServerFormatterSinkProvider(formatterProperties, null);
            
            switch (channelType)
            {
                case RemoteConsumerChannelType.TCP:
                    channelToRegister = new TcpChannel(properties, null, binaryServerFormatterSinkProvider);
                    break; 

                case RemoteConsumerChannelType.HTTP:
                    channelToRegister = new HttpChannel(properties, null, binaryServerFormatterSinkProvider);

                    break; 

                case RemoteConsumerChannelType.IPC:
                    // The IPC server side listens only when it is given a port name.
                    properties["portName"] = portNumber.ToString();
                    channelToRegister = new IpcChannel(properties, null, binaryServerFormatterSinkProvider);
                    break;
            }
            
            // Registration goes into the process-wide ChannelServices table, which is the table
            // the name check above searches.
            ChannelServices.RegisterChannel(channelToRegister, false);  
        }
    }
}
