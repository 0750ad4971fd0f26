using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el "channel" WCF hacia el servidor de aplicaciones.
    /// El servicio atiende en net.tcp://host:port/[nombre del contrato].
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            var binding = new NetTcpBinding(SecurityMode.None);
            var factory = new ChannelFactory<T>(binding, "net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
