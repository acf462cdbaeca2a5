namespace ERP.Integration.DynamicsAXQueryServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class QueryServiceClient : System.ServiceModel.ClientBase<IQueryService>, IQueryService {
        
        public QueryServiceClient() {
        }
        
        public QueryServiceClient(string endpointConfigurationName) : 
                base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, (string)null)) {
        }
        
        public QueryServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, remoteAddress)) {
        }
        
        public QueryServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, remoteAddress)) {
        }
        
        public QueryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet GetQuerySchema(QueryMetadata queryMetadata) {
            return base.Channel.GetQuerySchema(queryMetadata);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetQuerySchemaAsync(QueryMetadata queryMetadata) {
            return base.Channel.GetQuerySchemaAsync(queryMetadata);
        }
        
        public long GetQueryRowCount(QueryMetadata queryMetadata, long rowCountLimit) {
            return base.Channel.GetQueryRowCount(queryMetadata, rowCountLimit);
        }
        
        public System.Threading.Tasks.Task<long> GetQueryRowCountAsync(QueryMetadata queryMetadata, long rowCountLimit) {
            return base.Channel.GetQueryRowCountAsync(queryMetadata, rowCountLimit);
        }
        
        public long GetQueryRowCountWithExternalContext(QueryMetadata queryMetadata, long rowCountLimit, ExternalContext externalContext) {
            return base.Channel.GetQueryRowCountWithExternalContext(queryMetadata, rowCountLimit, externalContext);
        }
        
        public System.Threading.Tasks.Task<long> GetQueryRowCountWithExternalContextAsync(QueryMetadata queryMetadata, long rowCountLimit, ExternalContext externalContext) {
            return base.Channel.GetQueryRowCountWithExternalContextAsync(queryMetadata, rowCountLimit, externalContext);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExecuteQueryResponse IQueryService.ExecuteQuery(ExecuteQueryRequest request) {
            return base.Channel.ExecuteQuery(request);
        }
        
        public System.Data.DataSet ExecuteQuery(QueryMetadata queryMetadata, ref Paging paging) {
            ExecuteQueryRequest inValue = new ExecuteQueryRequest();
            inValue.queryMetadata = queryMetadata;
            inValue.paging = paging;
            ExecuteQueryResponse retVal = ((IQueryService)(this)).ExecuteQuery(inValue);
            paging = retVal.paging;
            return retVal.ExecuteQueryResult;
        }
        
        public System.Threading.Tasks.Task<ExecuteQueryResponse> ExecuteQueryAsync(ExecuteQueryRequest request) {
            return base.Channel.ExecuteQueryAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExecuteQueryWithExternalContextResponse IQueryService.ExecuteQueryWithExternalContext(ExecuteQueryWithExternalContextRequest request) {
            return base.Channel.ExecuteQueryWithExternalContext(request);
        }
        
        public System.Data.DataSet ExecuteQueryWithExternalContext(QueryMetadata queryMetadata, ref Paging paging, long rowCountLimit, ExternalContext externalContext, out long rowCount) {
            ExecuteQueryWithExternalContextRequest inValue = new ExecuteQueryWithExternalContextRequest();
            inValue.queryMetadata = queryMetadata;
            inValue.paging = paging;
            inValue.rowCountLimit = rowCountLimit;
            inValue.externalContext = externalContext;
            ExecuteQueryWithExternalContextResponse retVal = ((IQueryService)(this)).ExecuteQueryWithExternalContext(inValue);
            paging = retVal.paging;
            rowCount = retVal.rowCount;
            return retVal.ExecuteQueryWithExternalContextResult;
        }
        
        public System.Threading.Tasks.Task<ExecuteQueryWithExternalContextResponse> ExecuteQueryWithExternalContextAsync(ExecuteQueryWithExternalContextRequest request) {
            return base.Channel.ExecuteQueryWithExternalContextAsync(request);
        }
        
        public System.Data.DataSet GetStaticQuerySchema(string queryName) {
            return base.Channel.GetStaticQuerySchema(queryName);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetStaticQuerySchemaAsync(string queryName) {
            return base.Channel.GetStaticQuerySchemaAsync(queryName);
        }
        
        public long GetStaticQueryRowCount(string queryName, long rowCountLimit) {
            return base.Channel.GetStaticQueryRowCount(queryName, rowCountLimit);
        }
        
        public System.Threading.Tasks.Task<long> GetStaticQueryRowCountAsync(string queryName, long rowCountLimit) {
            return base.Channel.GetStaticQueryRowCountAsync(queryName, rowCountLimit);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExecuteStaticQueryResponse IQueryService.ExecuteStaticQuery(ExecuteStaticQueryRequest request) {
            return base.Channel.ExecuteStaticQuery(request);
        }
        
        public System.Data.DataSet ExecuteStaticQuery(string queryName, ref Paging paging) {
            ExecuteStaticQueryRequest inValue = new ExecuteStaticQueryRequest();
            inValue.queryName = queryName;
            inValue.paging = paging;
            ExecuteStaticQueryResponse retVal = ((IQueryService)(this)).ExecuteStaticQuery(inValue);
            paging = retVal.paging;
            return retVal.ExecuteStaticQueryResult;
        }
        
        public System.Threading.Tasks.Task<ExecuteStaticQueryResponse> ExecuteStaticQueryAsync(ExecuteStaticQueryRequest request) {
            return base.Channel.ExecuteStaticQueryAsync(request);
        }
        
        public QueryMetadata GetDynamicQueryMetadata(string queryBuilderName, QueryBuilderArgs queryBuilderArgs) {
            return base.Channel.GetDynamicQueryMetadata(queryBuilderName, queryBuilderArgs);
        }
        
        public System.Threading.Tasks.Task<QueryMetadata> GetDynamicQueryMetadataAsync(string queryBuilderName, QueryBuilderArgs queryBuilderArgs) {
            return base.Channel.GetDynamicQueryMetadataAsync(queryBuilderName, queryBuilderArgs);
        }
        
        public System.Data.DataSet GetDynamicQuerySchema(string queryBuilderName, QueryBuilderArgs queryBuilderArgs) {
            return base.Channel.GetDynamicQuerySchema(queryBuilderName, queryBuilderArgs);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetDynamicQuerySchemaAsync(string queryBuilderName, QueryBuilderArgs queryBuilderArgs) {
            return base.Channel.GetDynamicQuerySchemaAsync(queryBuilderName, queryBuilderArgs);
        }
        
        public long GetDynamicQueryRowCount(string queryBuilderName, QueryBuilderArgs queryBuilderArgs, long rowCountLimit) {
            return base.Channel.GetDynamicQueryRowCount(queryBuilderName, queryBuilderArgs, rowCountLimit);
        }
        
        public System.Threading.Tasks.Task<long> GetDynamicQueryRowCountAsync(string queryBuilderName, QueryBuilderArgs queryBuilderArgs, long rowCountLimit) {
            return base.Channel.GetDynamicQueryRowCountAsync(queryBuilderName, queryBuilderArgs, rowCountLimit);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExecuteDynamicQueryResponse IQueryService.ExecuteDynamicQuery(ExecuteDynamicQueryRequest request) {
            return base.Channel.ExecuteDynamicQuery(request);
        }
        
        public System.Data.DataSet ExecuteDynamicQuery(string queryBuilderName, QueryBuilderArgs queryBuilderArgs, ref Paging paging) {
            ExecuteDynamicQueryRequest inValue = new ExecuteDynamicQueryRequest();
            inValue.queryBuilderName = queryBuilderName;
            inValue.queryBuilderArgs = queryBuilderArgs;
            inValue.paging = paging;
            ExecuteDynamicQueryResponse retVal = ((IQueryService)(this)).ExecuteDynamicQuery(inValue);
            paging = retVal.paging;
            return retVal.ExecuteDynamicQueryResult;
        }
        
        public System.Threading.Tasks.Task<ExecuteDynamicQueryResponse> ExecuteDynamicQueryAsync(ExecuteDynamicQueryRequest request) {
            return base.Channel.ExecuteDynamicQueryAsync(request);
        }
        
        public System.IO.Stream ExecuteStreamedStaticQuery(string queryName, Paging paging) {
            return base.Channel.ExecuteStreamedStaticQuery(queryName, paging);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> ExecuteStreamedStaticQueryAsync(string queryName, Paging paging) {
            return base.Channel.ExecuteStreamedStaticQueryAsync(queryName, paging);
        }
        
        public System.IO.Stream ExecuteStreamedQuery(QueryMetadata queryMetadata, Paging paging) {
            return base.Channel.ExecuteStreamedQuery(queryMetadata, paging);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> ExecuteStreamedQueryAsync(QueryMetadata queryMetadata, Paging paging) {
            return base.Channel.ExecuteStreamedQueryAsync(queryMetadata, paging);
        }
        
        public System.IO.Stream ExecuteStreamedDynamicQuery(string queryBuilderName, QueryBuilderArgs queryBuilderArgs, Paging paging) {
            return base.Channel.ExecuteStreamedDynamicQuery(queryBuilderName, queryBuilderArgs, paging);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> ExecuteStreamedDynamicQueryAsync(string queryBuilderName, QueryBuilderArgs queryBuilderArgs, Paging paging) {
            return base.Channel.ExecuteStreamedDynamicQueryAsync(queryBuilderName, queryBuilderArgs, paging);
        }
    }
}
