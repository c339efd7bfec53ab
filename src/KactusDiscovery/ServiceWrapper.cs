namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a channel of contract T to the application server. valueA is the server's host and
    /// port, valueB the service's path on it.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            // The contract requires sessions, which net.tcp gives; no transport security.
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            this.Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
