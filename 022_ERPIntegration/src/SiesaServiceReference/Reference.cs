// Written for the Siesa UNO Enterprise web service reference (WSUNOEE, an ASMX service) that SiesaIntegrationModel
// names and that was not shipped: the service contract with the one operation the code calls (ImportarXML: the
// XML of documents to import, an error code back by reference, a DataSet of results) and its WCF client, whose
// endpoint names WSUNOEESoap / WSUNOEESoap12 give the binding (SOAP 1.1 / SOAP 1.2, http or https after the
// address) and whose address comes from the configuration (ConfiguracionIntegracionSiesa.Servicioweb).
#pragma warning disable 1591

namespace ERP.Integration.SiesaServiceReference {

    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/", ConfigurationName="SiesaServiceReference.WSUNOEESoap")]
    public interface WSUNOEESoap {

        /// <summary>Imports the documents of the XML into Siesa; printTipoError comes back 0 on success.</summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ImportarXML", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet ImportarXML(string pvstrDatos, ref short printTipoError);
    }

    public partial class WSUNOEESoapClient : System.ServiceModel.ClientBase<WSUNOEESoap>, WSUNOEESoap {

        public enum EndpointConfiguration {
            WSUNOEESoap,
            WSUNOEESoap12,
        }

        public WSUNOEESoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) :
                base(GetBindingForEndpoint(endpointConfiguration, remoteAddress), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        /// <summary>Client for the endpoint named endpointConfigurationName (WSUNOEESoap or WSUNOEESoap12) at remoteAddress.</summary>
        public WSUNOEESoapClient(string endpointConfigurationName, string remoteAddress) :
                this(ParseEndpoint(endpointConfigurationName), remoteAddress) {
        }

        public WSUNOEESoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        public System.Data.DataSet ImportarXML(string pvstrDatos, ref short printTipoError) {
            return base.Channel.ImportarXML(pvstrDatos, ref printTipoError);
        }

        private static EndpointConfiguration ParseEndpoint(string endpointConfigurationName) {
            if (System.Enum.TryParse<EndpointConfiguration>(endpointConfigurationName, out var endpoint))
                return endpoint;
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfigurationName));
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration, string remoteAddress) {
            bool https = remoteAddress != null && remoteAddress.StartsWith("https", System.StringComparison.OrdinalIgnoreCase);
            if (endpointConfiguration == EndpointConfiguration.WSUNOEESoap) {
                var result = new System.ServiceModel.BasicHttpBinding(https ? System.ServiceModel.BasicHttpSecurityMode.Transport : System.ServiceModel.BasicHttpSecurityMode.None);
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                result.SendTimeout = System.TimeSpan.FromMinutes(10);
                result.ReceiveTimeout = System.TimeSpan.FromMinutes(10);
                return result;
            }
            var custom = new System.ServiceModel.Channels.CustomBinding();
            var text = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
            text.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
            text.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            custom.Elements.Add(text);
            var transport = https ? new System.ServiceModel.Channels.HttpsTransportBindingElement() : new System.ServiceModel.Channels.HttpTransportBindingElement();
            transport.AllowCookies = true;
            transport.MaxBufferSize = int.MaxValue;
            transport.MaxReceivedMessageSize = int.MaxValue;
            custom.Elements.Add(transport);
            custom.SendTimeout = System.TimeSpan.FromMinutes(10);
            custom.ReceiveTimeout = System.TimeSpan.FromMinutes(10);
            return custom;
        }
    }
}
