/*
 * Transport kinds for a remote consumer channel; TCP is zero, the default.
 */
namespace BrariVan.Utility.Common
{
    public enum RemoteConsumerChannelType
    {
        TCP,
        HTTP,
        IPC,
    }
}
