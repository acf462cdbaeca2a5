namespace ERP.Integration.DynamicsAXQueryServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AggregateFunction", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum AggregateFunction : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Avg = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sum = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Min = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Max = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Count = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConcurrencyModel", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ConcurrencyModel : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Optimistic = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pessimistic = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExpansionType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum ExpansionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Original = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SurrogateForeignKeyExpansion = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TypeExpansion = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FetchMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum FetchMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OneToOne = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnetoN = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="DynamicsAXQueryServiceReference.IQueryService")]
    public interface IQueryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetQuerySchema", ReplyAction="http://tempuri.org/IQueryService/GetQuerySchemaResponse")]
        System.Data.DataSet GetQuerySchema(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetQuerySchema", ReplyAction="http://tempuri.org/IQueryService/GetQuerySchemaResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetQuerySchemaAsync(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetQueryRowCount", ReplyAction="http://tempuri.org/IQueryService/GetQueryRowCountResponse")]
        long GetQueryRowCount(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, long rowCountLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetQueryRowCount", ReplyAction="http://tempuri.org/IQueryService/GetQueryRowCountResponse")]
        System.Threading.Tasks.Task<long> GetQueryRowCountAsync(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, long rowCountLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetQueryRowCountWithExternalContext", ReplyAction="http://tempuri.org/IQueryService/GetQueryRowCountWithExternalContextResponse")]
        long GetQueryRowCountWithExternalContext(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, long rowCountLimit, ERP.Integration.DynamicsAXQueryServiceReference.ExternalContext externalContext);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetQueryRowCountWithExternalContext", ReplyAction="http://tempuri.org/IQueryService/GetQueryRowCountWithExternalContextResponse")]
        System.Threading.Tasks.Task<long> GetQueryRowCountWithExternalContextAsync(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, long rowCountLimit, ERP.Integration.DynamicsAXQueryServiceReference.ExternalContext externalContext);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteQueryResponse")]
        ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryResponse ExecuteQuery(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteQueryResponse")]
        System.Threading.Tasks.Task<ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryResponse> ExecuteQueryAsync(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteQueryWithExternalContext", ReplyAction="http://tempuri.org/IQueryService/ExecuteQueryWithExternalContextResponse")]
        ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryWithExternalContextResponse ExecuteQueryWithExternalContext(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryWithExternalContextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteQueryWithExternalContext", ReplyAction="http://tempuri.org/IQueryService/ExecuteQueryWithExternalContextResponse")]
        System.Threading.Tasks.Task<ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryWithExternalContextResponse> ExecuteQueryWithExternalContextAsync(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteQueryWithExternalContextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetStaticQuerySchema", ReplyAction="http://tempuri.org/IQueryService/GetStaticQuerySchemaResponse")]
        System.Data.DataSet GetStaticQuerySchema(string queryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetStaticQuerySchema", ReplyAction="http://tempuri.org/IQueryService/GetStaticQuerySchemaResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetStaticQuerySchemaAsync(string queryName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetStaticQueryRowCount", ReplyAction="http://tempuri.org/IQueryService/GetStaticQueryRowCountResponse")]
        long GetStaticQueryRowCount(string queryName, long rowCountLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetStaticQueryRowCount", ReplyAction="http://tempuri.org/IQueryService/GetStaticQueryRowCountResponse")]
        System.Threading.Tasks.Task<long> GetStaticQueryRowCountAsync(string queryName, long rowCountLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStaticQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStaticQueryResponse")]
        ERP.Integration.DynamicsAXQueryServiceReference.ExecuteStaticQueryResponse ExecuteStaticQuery(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteStaticQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStaticQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStaticQueryResponse")]
        System.Threading.Tasks.Task<ERP.Integration.DynamicsAXQueryServiceReference.ExecuteStaticQueryResponse> ExecuteStaticQueryAsync(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteStaticQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetDynamicQueryMetadata", ReplyAction="http://tempuri.org/IQueryService/GetDynamicQueryMetadataResponse")]
        ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata GetDynamicQueryMetadata(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetDynamicQueryMetadata", ReplyAction="http://tempuri.org/IQueryService/GetDynamicQueryMetadataResponse")]
        System.Threading.Tasks.Task<ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata> GetDynamicQueryMetadataAsync(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetDynamicQuerySchema", ReplyAction="http://tempuri.org/IQueryService/GetDynamicQuerySchemaResponse")]
        System.Data.DataSet GetDynamicQuerySchema(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetDynamicQuerySchema", ReplyAction="http://tempuri.org/IQueryService/GetDynamicQuerySchemaResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetDynamicQuerySchemaAsync(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetDynamicQueryRowCount", ReplyAction="http://tempuri.org/IQueryService/GetDynamicQueryRowCountResponse")]
        long GetDynamicQueryRowCount(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs, long rowCountLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/GetDynamicQueryRowCount", ReplyAction="http://tempuri.org/IQueryService/GetDynamicQueryRowCountResponse")]
        System.Threading.Tasks.Task<long> GetDynamicQueryRowCountAsync(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs, long rowCountLimit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteDynamicQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteDynamicQueryResponse")]
        ERP.Integration.DynamicsAXQueryServiceReference.ExecuteDynamicQueryResponse ExecuteDynamicQuery(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteDynamicQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteDynamicQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteDynamicQueryResponse")]
        System.Threading.Tasks.Task<ERP.Integration.DynamicsAXQueryServiceReference.ExecuteDynamicQueryResponse> ExecuteDynamicQueryAsync(ERP.Integration.DynamicsAXQueryServiceReference.ExecuteDynamicQueryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStreamedStaticQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStreamedStaticQueryResponse")]
        System.IO.Stream ExecuteStreamedStaticQuery(string queryName, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStreamedStaticQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStreamedStaticQueryResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> ExecuteStreamedStaticQueryAsync(string queryName, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStreamedQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStreamedQueryResponse")]
        System.IO.Stream ExecuteStreamedQuery(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStreamedQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStreamedQueryResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> ExecuteStreamedQueryAsync(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStreamedDynamicQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStreamedDynamicQueryResponse")]
        System.IO.Stream ExecuteStreamedDynamicQuery(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQueryService/ExecuteStreamedDynamicQuery", ReplyAction="http://tempuri.org/IQueryService/ExecuteStreamedDynamicQueryResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> ExecuteStreamedDynamicQueryAsync(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="JoinMode", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services" +
        ".Metadata.Enums")]
    public enum JoinMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InnerJoin = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OuterJoin = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExistJoin = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotExistJoin = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LeanKanbanJobStatus", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public enum LeanKanbanJobStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotPlanned = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Planned = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Prepared = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InProgress = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 4,
    }
}
