namespace ERP.Integration.SRFSMAServicesReference {
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SMATransactionType", Namespace="http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application")]
    public enum SMATransactionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hour = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Expense = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Item = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fee = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org", ConfigurationName="SRFSMAServicesReference.SRFSMAOrderServices")]
    public interface SRFSMAOrderServices {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SRFSMAOrderServices/UpdateSMAServiceOrder", ReplyAction="http://tempuri.org/SRFSMAOrderServices/UpdateSMAServiceOrderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SRFSMAOrderServices/UpdateSMAServiceOrderAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        SRFSMAOrderServicesUpdateSMAServiceOrderResponse UpdateSMAServiceOrder(SRFSMAOrderServicesUpdateSMAServiceOrderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SRFSMAOrderServices/UpdateSMAServiceOrder", ReplyAction="http://tempuri.org/SRFSMAOrderServices/UpdateSMAServiceOrderResponse")]
        System.Threading.Tasks.Task<SRFSMAOrderServicesUpdateSMAServiceOrderResponse> UpdateSMAServiceOrderAsync(SRFSMAOrderServicesUpdateSMAServiceOrderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SRFSMAOrderServices/CreateItemRequest", ReplyAction="http://tempuri.org/SRFSMAOrderServices/CreateItemRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SRFSMAOrderServices/CreateItemRequestAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        SRFSMAOrderServicesCreateItemRequestResponse CreateItemRequest(SRFSMAOrderServicesCreateItemRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SRFSMAOrderServices/CreateItemRequest", ReplyAction="http://tempuri.org/SRFSMAOrderServices/CreateItemRequestResponse")]
        System.Threading.Tasks.Task<SRFSMAOrderServicesCreateItemRequestResponse> CreateItemRequestAsync(SRFSMAOrderServicesCreateItemRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SRFSMAOrderServices/CreateNewDocuRef", ReplyAction="http://tempuri.org/SRFSMAOrderServices/CreateNewDocuRefResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SRFSMAOrderServices/CreateNewDocuRefAifFaultFault", Name="AifFault", Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/Fault")]
        SRFSMAOrderServicesCreateNewDocuRefResponse CreateNewDocuRef(SRFSMAOrderServicesCreateNewDocuRefRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SRFSMAOrderServices/CreateNewDocuRef", ReplyAction="http://tempuri.org/SRFSMAOrderServices/CreateNewDocuRefResponse")]
        System.Threading.Tasks.Task<SRFSMAOrderServicesCreateNewDocuRefResponse> CreateNewDocuRefAsync(SRFSMAOrderServicesCreateNewDocuRefRequest request);
    }
}
