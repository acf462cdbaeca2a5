namespace ERP.Integration.SMAServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/2006/02/documents/QueryCriteria")]
    public class QueryCriteria : object, System.ComponentModel.INotifyPropertyChanged {
        
        private CriteriaElement[] criteriaElementField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [System.Xml.Serialization.XmlElementAttribute("CriteriaElement", Order=0)]
        public CriteriaElement[] CriteriaElement {
            get {
                return this.criteriaElementField;
            }
            set {
                this.criteriaElementField = value;
                this.RaisePropertyChanged("CriteriaElement");
            }
        }
        
		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2046.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/2006/02/documents/QueryCriteria")]
        public class CriteriaElement : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string dataSourceNameField;

        private string fieldNameField;

        private Operator operatorField;

        private string value1Field;
        
        private string value2Field;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DataSourceName {
            get {
                return this.dataSourceNameField;
            }
            set {
                this.dataSourceNameField = value;
                this.RaisePropertyChanged("DataSourceName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string FieldName {
            get {
                return this.fieldNameField;
            }
            set {
                this.fieldNameField = value;
                this.RaisePropertyChanged("FieldName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Operator Operator {
            get {
                return this.operatorField;
            }
            set {
                this.operatorField = value;
                this.RaisePropertyChanged("Operator");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Value1 {
            get {
                return this.value1Field;
            }
            set {
                this.value1Field = value;
                this.RaisePropertyChanged("Value1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Value2 {
            get {
                return this.value2Field;
            }
            set {
                this.value2Field = value;
                this.RaisePropertyChanged("Value2");
            }
        }
        
        protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceFindResponse", WrapperNamespace="http://tempuri.org", IsWrapped=true)]
    public class SMAServiceOrderQServiceFindResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/SMASvOrderQ", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://schemas.microsoft.com/dynamics/2008/01/documents/SMASvOrderQ")]
        public AxdSMASvOrderQ SMASvOrderQ;

        public SMAServiceOrderQServiceFindResponse() {
        }
        
        public SMAServiceOrderQServiceFindResponse(AxdSMASvOrderQ SMASvOrderQ) {
            this.SMASvOrderQ = SMASvOrderQ;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SMAServiceOrderQServiceClient : System.ServiceModel.ClientBase<SMAServiceOrderQService>, SMAServiceOrderQService {
        
        public SMAServiceOrderQServiceClient() {
        }
        
        public SMAServiceOrderQServiceClient(string endpointConfigurationName) : 
                base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, (string)null)) {
        }
        
        public SMAServiceOrderQServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, remoteAddress)) {
        }

        public SMAServiceOrderQServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ERP.Integration.AxServiceEndpoints.Binding(endpointConfigurationName), ERP.Integration.AxServiceEndpoints.Address(endpointConfigurationName, remoteAddress)) {
        }

        public SMAServiceOrderQServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        SMAServiceOrderQServiceCreateResponse SMAServiceOrderQService.create(SMAServiceOrderQServiceCreateRequest request)
		{
            return base.Channel.create(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SMAServiceOrderQServiceCreateResponse SMAServiceReference_SMAServiceOrderQService_create(SMAServiceOrderQServiceCreateRequest request)
        {
            return base.Channel.create(request);
        }
        
        public EntityKey[] create(CallContext CallContext, AxdSMASvOrderQ SMASvOrderQ)
        {
            SMAServiceOrderQServiceCreateRequest inValue = new SMAServiceOrderQServiceCreateRequest();
            inValue.SMASvOrderQ = SMASvOrderQ;
            inValue.CallContext = CallContext;
            SMAServiceOrderQServiceCreateResponse retVal = ((SMAServiceOrderQService)(this)).create(inValue);
            return retVal.EntityKeyList;
        }

        System.Threading.Tasks.Task<SMAServiceOrderQServiceCreateResponse> SMAServiceOrderQService.createAsync(SMAServiceOrderQServiceCreateRequest request)
		{
            return base.Channel.createAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceCreateResponse> SMAServiceReference_SMAServiceOrderQService_createAsync(SMAServiceOrderQServiceCreateRequest request)
        {
            return base.Channel.createAsync(request);
        }
        
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceCreateResponse> createAsync(CallContext CallContext, AxdSMASvOrderQ SMASvOrderQ)
        {
            SMAServiceOrderQServiceCreateRequest inValue = new SMAServiceOrderQServiceCreateRequest();
            inValue.SMASvOrderQ = SMASvOrderQ;
            inValue.CallContext = CallContext;
            return ((SMAServiceOrderQService)(this)).createAsync(inValue);
        }

		SMAServiceOrderQServiceReadResponse SMAServiceOrderQService.read(SMAServiceOrderQServiceReadRequest request)
		{
            return base.Channel.read(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SMAServiceOrderQServiceReadResponse SMAServiceReference_SMAServiceOrderQService_read(SMAServiceOrderQServiceReadRequest request)
        {
            return base.Channel.read(request);
        }
        
        public AxdSMASvOrderQ read(CallContext CallContext, EntityKey[] EntityKeyList)
        {
            SMAServiceOrderQServiceReadRequest inValue = new SMAServiceOrderQServiceReadRequest();
            inValue.EntityKeyList = EntityKeyList;
            inValue.CallContext = CallContext;
            SMAServiceOrderQServiceReadResponse retVal = ((SMAServiceOrderQService)(this)).read(inValue);
            return retVal.SMASvOrderQ;
        }

        System.Threading.Tasks.Task<SMAServiceOrderQServiceReadResponse> SMAServiceOrderQService.readAsync(SMAServiceOrderQServiceReadRequest request)
		{
            return base.Channel.readAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceReadResponse> SMAServiceReference_SMAServiceOrderQService_readAsync(SMAServiceOrderQServiceReadRequest request)
        {
            return base.Channel.readAsync(request);
        }
        
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceReadResponse> readAsync(CallContext CallContext, EntityKey[] EntityKeyList)
        {
            SMAServiceOrderQServiceReadRequest inValue = new SMAServiceOrderQServiceReadRequest();
            inValue.EntityKeyList = EntityKeyList;
            inValue.CallContext = CallContext;
            return ((SMAServiceOrderQService)(this)).readAsync(inValue);
        }

        SMAServiceOrderQServiceDeleteResponse SMAServiceOrderQService.delete(SMAServiceOrderQServiceDeleteRequest request)
		{
            return base.Channel.delete(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SMAServiceOrderQServiceDeleteResponse SMAServiceReference_SMAServiceOrderQService_delete(SMAServiceOrderQServiceDeleteRequest request)
        {
            return base.Channel.delete(request);
        }
        
        public void delete(CallContext CallContext, EntityKey[] EntityKeyList)
        {
            SMAServiceOrderQServiceDeleteRequest inValue = new SMAServiceOrderQServiceDeleteRequest();
            inValue.EntityKeyList = EntityKeyList;
            inValue.CallContext = CallContext;
            SMAServiceOrderQServiceDeleteResponse retVal = ((SMAServiceOrderQService)(this)).delete(inValue);
        }

        System.Threading.Tasks.Task<SMAServiceOrderQServiceDeleteResponse> SMAServiceOrderQService.deleteAsync(SMAServiceOrderQServiceDeleteRequest request)
		{
            return base.Channel.deleteAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceDeleteResponse> SMAServiceReference_SMAServiceOrderQService_deleteAsync(SMAServiceOrderQServiceDeleteRequest request)
        {
            return base.Channel.deleteAsync(request);
        }
        
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceDeleteResponse> deleteAsync(CallContext CallContext, EntityKey[] EntityKeyList)
        {
            SMAServiceOrderQServiceDeleteRequest inValue = new SMAServiceOrderQServiceDeleteRequest();
            inValue.EntityKeyList = EntityKeyList;
            inValue.CallContext = CallContext;
            return ((SMAServiceOrderQService)(this)).deleteAsync(inValue);
        }

        SMAServiceOrderQServiceUpdateResponse SMAServiceOrderQService.update(SMAServiceOrderQServiceUpdateRequest request)
		{
            return base.Channel.update(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SMAServiceOrderQServiceUpdateResponse SMAServiceReference_SMAServiceOrderQService_update(SMAServiceOrderQServiceUpdateRequest request)
        {
            return base.Channel.update(request);
        }
        
        public void update(CallContext CallContext, EntityKey[] EntityKeyList, AxdSMASvOrderQ SMASvOrderQ)
        {
            SMAServiceOrderQServiceUpdateRequest inValue = new SMAServiceOrderQServiceUpdateRequest();
            inValue.EntityKeyList = EntityKeyList;
            inValue.SMASvOrderQ = SMASvOrderQ;
            inValue.CallContext = CallContext;
            SMAServiceOrderQServiceUpdateResponse retVal = ((SMAServiceOrderQService)(this)).update(inValue);
        }

        System.Threading.Tasks.Task<SMAServiceOrderQServiceUpdateResponse> SMAServiceOrderQService.updateAsync(SMAServiceOrderQServiceUpdateRequest request)
		{
            return base.Channel.updateAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceUpdateResponse> SMAServiceReference_SMAServiceOrderQService_updateAsync(SMAServiceOrderQServiceUpdateRequest request)
        {
            return base.Channel.updateAsync(request);
        }
        
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceUpdateResponse> updateAsync(CallContext CallContext, EntityKey[] EntityKeyList, AxdSMASvOrderQ SMASvOrderQ)
        {
            SMAServiceOrderQServiceUpdateRequest inValue = new SMAServiceOrderQServiceUpdateRequest();
            inValue.EntityKeyList = EntityKeyList;
            inValue.SMASvOrderQ = SMASvOrderQ;
            inValue.CallContext = CallContext;
            return ((SMAServiceOrderQService)(this)).updateAsync(inValue);
        }

        SMAServiceOrderQServiceFindResponse SMAServiceOrderQService.find(SMAServiceOrderQServiceFindRequest request)
		{
            return base.Channel.find(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SMAServiceOrderQServiceFindResponse SMAServiceReference_SMAServiceOrderQService_find(SMAServiceOrderQServiceFindRequest request)
        {
            return base.Channel.find(request);
        }
        
        public AxdSMASvOrderQ find(CallContext CallContext, QueryCriteria QueryCriteria)
        {
            SMAServiceOrderQServiceFindRequest inValue = new SMAServiceOrderQServiceFindRequest();
            inValue.QueryCriteria = QueryCriteria;
            inValue.CallContext = CallContext;
            SMAServiceOrderQServiceFindResponse retVal = ((SMAServiceOrderQService)(this)).find(inValue);
            return retVal.SMASvOrderQ;
        }

        System.Threading.Tasks.Task<SMAServiceOrderQServiceFindResponse> SMAServiceOrderQService.findAsync(SMAServiceOrderQServiceFindRequest request)
		{
            return base.Channel.findAsync(request);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceFindResponse> SMAServiceReference_SMAServiceOrderQService_findAsync(SMAServiceOrderQServiceFindRequest request)
        {
            return base.Channel.findAsync(request);
        }
        
        public System.Threading.Tasks.Task<SMAServiceOrderQServiceFindResponse> findAsync(CallContext CallContext, QueryCriteria QueryCriteria)
        {
            SMAServiceOrderQServiceFindRequest inValue = new SMAServiceOrderQServiceFindRequest();
            inValue.QueryCriteria = QueryCriteria;
            inValue.CallContext = CallContext;
            return ((SMAServiceOrderQService)(this)).findAsync(inValue);
        }
    }
}
