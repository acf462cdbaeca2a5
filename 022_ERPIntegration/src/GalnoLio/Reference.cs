namespace GalnoLio {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Usuario;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Password;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public short IDPrograma;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public short IDIdioma;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public short IDRoleAutenticado;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public byte IDTipoEquipoOrigen;
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody() {
        }
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody(string Usuario, string Password, short IDPrograma, short IDIdioma, short IDRoleAutenticado, byte IDTipoEquipoOrigen) {
            this.Usuario = Usuario;
            this.Password = Password;
            this.IDPrograma = IDPrograma;
            this.IDIdioma = IDIdioma;
            this.IDRoleAutenticado = IDRoleAutenticado;
            this.IDTipoEquipoOrigen = IDTipoEquipoOrigen;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class PedidosMarcarVigentesparaOrdenarLogisticaToListResponseBody {
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public GalnoLio.PedidosLogisticaContenedorEntity PedidosMarcarVigentesparaOrdenarLogisticaToListResult;
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListResponseBody() {
        }
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListResponseBody(GalnoLio.PedidosLogisticaContenedorEntity PedidosMarcarVigentesparaOrdenarLogisticaToListResult) {
            this.PedidosMarcarVigentesparaOrdenarLogisticaToListResult = PedidosMarcarVigentesparaOrdenarLogisticaToListResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class PedidosMarcarVigentesparaOrdenarLogisticaToListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="PedidosMarcarVigentesparaOrdenarLogisticaToListResponse", Namespace="http://tempuri.org/", Order=0)]
        public GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListResponseBody Body;
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListResponse() {
        }
        
        public PedidosMarcarVigentesparaOrdenarLogisticaToListResponse(GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    public partial class PedidosSoapClient : System.ServiceModel.ClientBase<GalnoLio.PedidosSoap>, GalnoLio.PedidosSoap {
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public PedidosSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(PedidosSoapClient.GetBindingForEndpoint(endpointConfiguration), PedidosSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public PedidosSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(PedidosSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public PedidosSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(PedidosSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public PedidosSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListResponse GalnoLio.PedidosSoap.PedidosMarcarVigentesparaOrdenarLogisticaToList(GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequest request) {
            return base.Channel.PedidosMarcarVigentesparaOrdenarLogisticaToList(request);
        }
        
        public GalnoLio.PedidosLogisticaContenedorEntity PedidosMarcarVigentesparaOrdenarLogisticaToList(string Usuario, string Password, short IDPrograma, short IDIdioma, short IDRoleAutenticado, byte IDTipoEquipoOrigen) {
            GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequest inValue = new GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequest();
            inValue.Body = new GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody();
            inValue.Body.Usuario = Usuario;
            inValue.Body.Password = Password;
            inValue.Body.IDPrograma = IDPrograma;
            inValue.Body.IDIdioma = IDIdioma;
            inValue.Body.IDRoleAutenticado = IDRoleAutenticado;
            inValue.Body.IDTipoEquipoOrigen = IDTipoEquipoOrigen;
            GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListResponse retVal = ((GalnoLio.PedidosSoap)(this)).PedidosMarcarVigentesparaOrdenarLogisticaToList(inValue);
            return retVal.Body.PedidosMarcarVigentesparaOrdenarLogisticaToListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListResponse> GalnoLio.PedidosSoap.PedidosMarcarVigentesparaOrdenarLogisticaToListAsync(GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequest request) {
            return base.Channel.PedidosMarcarVigentesparaOrdenarLogisticaToListAsync(request);
        }
        
        public System.Threading.Tasks.Task<GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListResponse> PedidosMarcarVigentesparaOrdenarLogisticaToListAsync(string Usuario, string Password, short IDPrograma, short IDIdioma, short IDRoleAutenticado, byte IDTipoEquipoOrigen) {
            GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequest inValue = new GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequest();
            inValue.Body = new GalnoLio.PedidosMarcarVigentesparaOrdenarLogisticaToListRequestBody();
            inValue.Body.Usuario = Usuario;
            inValue.Body.Password = Password;
            inValue.Body.IDPrograma = IDPrograma;
            inValue.Body.IDIdioma = IDIdioma;
            inValue.Body.IDRoleAutenticado = IDRoleAutenticado;
            inValue.Body.IDTipoEquipoOrigen = IDTipoEquipoOrigen;
            return ((GalnoLio.PedidosSoap)(this)).PedidosMarcarVigentesparaOrdenarLogisticaToListAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
        public enum EndpointConfiguration {
            PedidosSoap,
            PedidosSoap12,
        }

        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.PedidosSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.PedidosSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpsTransportBindingElement httpsBindingElement = new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpsBindingElement.AllowCookies = true;
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpsBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.PedidosSoap)) {
                return new System.ServiceModel.EndpointAddress("https://origen.pellarel.example/PELLAREL/WebServices/pedidos.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.PedidosSoap12)) {
                return new System.ServiceModel.EndpointAddress("https://origen.pellarel.example/PELLAREL/WebServices/pedidos.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
    }
}
