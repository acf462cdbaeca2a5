// Written for the AX custom service reference SRFSMAOrderServices (interface in Reference.cs of this folder): the
// client, the call context, the AIF fault and the message contracts that the interface and AXIntegrationModel name
// and that were not shipped with it (DataContractSerializer, as the generated enum there uses). The operations'
// own parameters are not known from any caller; the requests carry the AIF call context, which every AIF
// operation takes, and the responses carry what the service returns as extension data.
#pragma warning disable 1591

namespace ERP.Integration.SRFSMAServicesReference {
    using System.Runtime.Serialization;

    /// <summary>AIF call context: the company (data area) and language a call runs in.</summary>
    [DataContract(Name="CallContext", Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
    public partial class CallContext : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string Company { get; set; }
        [DataMember] public string Language { get; set; }
        [DataMember] public string LogonAsUser { get; set; }
        [DataMember] public string MessageId { get; set; }
        [DataMember] public string PartitionKey { get; set; }
    }

    /// <summary>Fault detail that AIF returns with a failed call.</summary>
    [DataContract(Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
    public partial class AifFault : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string CustomDetailXml { get; set; }
        [DataMember] public string StackTrace { get; set; }
        [DataMember] public int XppExceptionType { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SRFSMAOrderServicesUpdateSMAServiceOrderRequest", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public partial class SRFSMAOrderServicesUpdateSMAServiceOrderRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SRFSMAOrderServicesUpdateSMAServiceOrderResponse", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public partial class SRFSMAOrderServicesUpdateSMAServiceOrderResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SRFSMAOrderServicesCreateItemRequestRequest", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public partial class SRFSMAOrderServicesCreateItemRequestRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SRFSMAOrderServicesCreateItemRequestResponse", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public partial class SRFSMAOrderServicesCreateItemRequestResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SRFSMAOrderServicesCreateNewDocuRefRequest", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public partial class SRFSMAOrderServicesCreateNewDocuRefRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://schemas.microsoft.com/dynamics/2010/01/datacontracts")]
        public CallContext CallContext;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SRFSMAOrderServicesCreateNewDocuRefResponse", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public partial class SRFSMAOrderServicesCreateNewDocuRefResponse {
    }

    /// <summary>WCF client of SRFSMAOrderServices; credentials and endpoint are set by AXClientFactory / the caller.</summary>
    public partial class SRFSMAOrderServicesClient : System.ServiceModel.ClientBase<SRFSMAOrderServices>, SRFSMAOrderServices {
        public SRFSMAOrderServicesClient() { }

        public SRFSMAOrderServicesClient(string endpointConfigurationName) : base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, (string)null)) { }

        public SRFSMAOrderServicesClient(string endpointConfigurationName, string remoteAddress) : base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, remoteAddress)) { }

        public SRFSMAOrderServicesClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, remoteAddress)) { }

        public SRFSMAOrderServicesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public SRFSMAOrderServicesUpdateSMAServiceOrderResponse UpdateSMAServiceOrder(SRFSMAOrderServicesUpdateSMAServiceOrderRequest request) => Channel.UpdateSMAServiceOrder(request);

        public System.Threading.Tasks.Task<SRFSMAOrderServicesUpdateSMAServiceOrderResponse> UpdateSMAServiceOrderAsync(SRFSMAOrderServicesUpdateSMAServiceOrderRequest request) => Channel.UpdateSMAServiceOrderAsync(request);

        public SRFSMAOrderServicesCreateItemRequestResponse CreateItemRequest(SRFSMAOrderServicesCreateItemRequestRequest request) => Channel.CreateItemRequest(request);

        public System.Threading.Tasks.Task<SRFSMAOrderServicesCreateItemRequestResponse> CreateItemRequestAsync(SRFSMAOrderServicesCreateItemRequestRequest request) => Channel.CreateItemRequestAsync(request);

        public SRFSMAOrderServicesCreateNewDocuRefResponse CreateNewDocuRef(SRFSMAOrderServicesCreateNewDocuRefRequest request) => Channel.CreateNewDocuRef(request);

        public System.Threading.Tasks.Task<SRFSMAOrderServicesCreateNewDocuRefResponse> CreateNewDocuRefAsync(SRFSMAOrderServicesCreateNewDocuRefRequest request) => Channel.CreateNewDocuRefAsync(request);
    }
}
