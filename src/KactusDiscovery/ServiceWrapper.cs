using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el "channel" WCF hacia el servidor de aplicaciones.
    /// valueA es el host del servidor y valueB su puerto; el servicio atiende en
    /// net.tcp://valueA:valueB/[nombre del contrato].
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var binding = new NetTcpBinding(SecurityMode.None);
            var factory = new ChannelFactory<T>(binding, "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
