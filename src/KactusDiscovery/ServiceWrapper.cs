using System.ServiceModel;

namespace KactusDiscovery
{
    // Conecta al servidor de aplicaciones Kactus: host (valueA) y puerto (valueB)
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            // NetTcpBinding da la sesion que pide el contrato (SessionMode.Required);
            // la seguridad de transporte cifra y autentica (Windows) el canal
            EndpointAddress direccion = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", valueA, valueB, typeof(T).Name));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion).CreateChannel();
        }
    }
}
