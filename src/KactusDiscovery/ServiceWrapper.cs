using System.ServiceModel;

namespace KactusDiscovery
{
    // Conecta al servidor de aplicaciones Kactus en host:port
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            // NetTcpBinding da la sesion que pide el contrato (SessionMode.Required);
            // la seguridad de transporte cifra y autentica (Windows) el canal
            EndpointAddress direccion = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", host, port, typeof(T).Name));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion).CreateChannel();
        }
    }
}
