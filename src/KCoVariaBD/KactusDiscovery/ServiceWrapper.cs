using System.ServiceModel;
namespace KactusDiscovery
{
    // Abre el canal WCF (net.tcp, con sesion) hacia el servidor de aplicaciones:
    // net.tcp://{servidor}:{puerto}/{contrato sin la I inicial}
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string port)
        {
            // Drops the first letter of the contract name, so IKCoVariaWCF is reached at the path
            // /KCoVariaWCF.
            string service = typeof(T).Name.Substring(1);
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + ":" + port + "/" + service));
            Channel = factory.CreateChannel();
        }
    }
}
