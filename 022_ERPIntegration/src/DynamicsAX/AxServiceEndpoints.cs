using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ERP.Integration
{
    /// <summary>
    /// Endpoints of the Dynamics AX service clients (QueryServiceClient, SMAServiceOrderQServiceClient,
    /// SRFSMAOrderServicesClient) for their constructors that take an endpoint configuration name: .NET's WCF
    /// client reads no configuration file, so the binding is chosen from the name as the generated configuration
    /// names it (NetTcpBinding_*, WSHttpBinding_*, BasicHttpBinding_*; AX's AIF ports use NetTcp by default), with
    /// Windows credentials as AXClientFactory sets them, and the address is the one given.
    /// </summary>
    internal static class AxServiceEndpoints
    {
        public static Binding Binding(string endpointConfigurationName)
        {
            string name = endpointConfigurationName ?? string.Empty;
            if (name.StartsWith("WSHttpBinding", System.StringComparison.OrdinalIgnoreCase))
            {
                var ws = new WSHttpBinding(SecurityMode.Message) { MaxReceivedMessageSize = int.MaxValue };
                ws.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                return ws;
            }
            if (name.StartsWith("BasicHttpBinding", System.StringComparison.OrdinalIgnoreCase))
            {
                var basic = new BasicHttpBinding(BasicHttpSecurityMode.TransportCredentialOnly) { MaxReceivedMessageSize = int.MaxValue };
                basic.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                return basic;
            }
            var tcp = new NetTcpBinding(SecurityMode.Transport) { MaxReceivedMessageSize = int.MaxValue };
            tcp.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
            tcp.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            return tcp;
        }

        public static EndpointAddress Address(string endpointConfigurationName, string remoteAddress)
        {
            if (string.IsNullOrWhiteSpace(remoteAddress))
                throw new System.InvalidOperationException($"El endpoint '{endpointConfigurationName}' no tiene dirección: en .NET no hay archivo de configuración WCF, indique la dirección del servicio AX.");
            return new EndpointAddress(remoteAddress);
        }

        public static EndpointAddress Address(string endpointConfigurationName, EndpointAddress remoteAddress)
        {
            return remoteAddress ?? Address(endpointConfigurationName, (string)null);
        }
    }
}
