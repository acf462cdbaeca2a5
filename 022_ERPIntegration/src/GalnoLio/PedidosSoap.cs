namespace GalnoLio {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="GalnoLio.PedidosSoap")]
    public interface PedidosSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PedidosMarcarVigentesparaOrdenarLogisticaToList", ReplyAction="*")]
        PedidosMarcarVigentesparaOrdenarLogisticaToListResponse PedidosMarcarVigentesparaOrdenarLogisticaToList(PedidosMarcarVigentesparaOrdenarLogisticaToListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PedidosMarcarVigentesparaOrdenarLogisticaToList", ReplyAction="*")]
        System.Threading.Tasks.Task<PedidosMarcarVigentesparaOrdenarLogisticaToListResponse> PedidosMarcarVigentesparaOrdenarLogisticaToListAsync(PedidosMarcarVigentesparaOrdenarLogisticaToListRequest request);
    }
}
