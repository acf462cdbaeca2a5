#pragma warning disable 1591

namespace ERP.Integration.DynamicsAXQueryServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteQuery", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteQueryRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public ERP.Integration.DynamicsAXQueryServiceReference.Paging paging;
        
        public ExecuteQueryRequest() {
        }
        
        public ExecuteQueryRequest(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging) {
            this.queryMetadata = queryMetadata;
            this.paging = paging;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteQueryWithExternalContext", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteQueryWithExternalContextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public ERP.Integration.DynamicsAXQueryServiceReference.Paging paging;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public long rowCountLimit;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public ERP.Integration.DynamicsAXQueryServiceReference.ExternalContext externalContext;
        
        public ExecuteQueryWithExternalContextRequest() {
        }
        
        public ExecuteQueryWithExternalContextRequest(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata queryMetadata, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging, long rowCountLimit, ERP.Integration.DynamicsAXQueryServiceReference.ExternalContext externalContext) {
            this.queryMetadata = queryMetadata;
            this.paging = paging;
            this.rowCountLimit = rowCountLimit;
            this.externalContext = externalContext;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteStaticQuery", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteStaticQueryRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string queryName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public ERP.Integration.DynamicsAXQueryServiceReference.Paging paging;
        
        public ExecuteStaticQueryRequest() {
        }
        
        public ExecuteStaticQueryRequest(string queryName, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging) {
            this.queryName = queryName;
            this.paging = paging;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteDynamicQuery", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteDynamicQueryRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string queryBuilderName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public ERP.Integration.DynamicsAXQueryServiceReference.Paging paging;
        
        public ExecuteDynamicQueryRequest() {
        }
        
        public ExecuteDynamicQueryRequest(string queryBuilderName, ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs queryBuilderArgs, ERP.Integration.DynamicsAXQueryServiceReference.Paging paging) {
            this.queryBuilderName = queryBuilderName;
            this.queryBuilderArgs = queryBuilderArgs;
            this.paging = paging;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="XppList", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(string[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(object[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ConcurrencyModel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ExpansionType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.FetchMode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SelectionField))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.JoinMode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.OrderMode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.RangeStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.UnionType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryRangeType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.AggregateFunction))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.Literals))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SortOrder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TimeZonePreference))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ValidTimeStateQueryType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ExternalContext))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.Paging))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.PositionBasedPaging))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ValueBasedPaging))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ValueBasedPagingBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TopLevelValueBasedPaging))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.AdvancedValueBasedPaging))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.DataSourceRecordLimit[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.DataSourceRecordLimit))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataSourceMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataSourceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryFieldMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionDenormalizedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryEnumSymbolFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryEnumAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataFieldMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAccountStructureFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAttributeValueDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAccountStructureDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryCalculatedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryEnumLabelFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryRangeMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataRangeMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionDenormalizedRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryArrayFieldRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAttributeRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryRelationMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryRelationMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryFilterMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryArrayFieldFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionDenormalizedFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAttributeFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryGroupByMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryArrayFieldGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataGroupByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryHavingFilterMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataHavingFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionDenormalizedHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryArrayFieldHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAttributeHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryOrderByMetadata[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryArrayFieldOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataOrderByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionDenormalizedOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDataOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.QueryDimensionAttributeOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.MetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.KanbanOverviewQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SRSQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.CustAccountQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.HierarchyLinkTableQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.KanbanOverviewJobsQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.LeanKanbanJobStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.LeanKanbanJobType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjCalendarQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjCategoryQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjContractQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjFundingSourceQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjFundingType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjGroupQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjLegalEntityCurrencyQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjResourceQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjResourceTeamQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjSalesCurrencyQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjTableQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjTableRecIDQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjUserCompanyQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SrsReportProviderQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SysWorkflowModelWorkflowQueryArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.NoYes))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.Types))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TrvProjectLookupQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.VendAccountQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.PruebaQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TableSyncQueryBuilderArgs))]
    public class XppList : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private ERP.Integration.DynamicsAXQueryServiceReference.Types ValueTypeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private object[] ValuesField;
        
        [System.Runtime.Serialization.OptionalField()]
        private object workaroundField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ERP.Integration.DynamicsAXQueryServiceReference.Types ValueType {
            get {
                return this.ValueTypeField;
            }
            set {
                if ((this.ValueTypeField.Equals(value) != true)) {
                    this.ValueTypeField = value;
                    this.RaisePropertyChanged("ValueType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public object[] Values {
            get {
                return this.ValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.ValuesField, value) != true)) {
                    this.ValuesField = value;
                    this.RaisePropertyChanged("Values");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public object workaround {
            get {
                return this.workaroundField;
            }
            set {
                if ((object.ReferenceEquals(this.workaroundField, value) != true)) {
                    this.workaroundField = value;
                    this.RaisePropertyChanged("workaround");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="SysWorkflowModelWorkflowQueryArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class SysWorkflowModelWorkflowQueryArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmModuleNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.NoYes parmShowAllModuleField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.XppList parmWorkflowTypesField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmModuleName {
            get {
                return this.parmModuleNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmModuleNameField, value) != true)) {
                    this.parmModuleNameField = value;
                    this.RaisePropertyChanged("parmModuleName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ERP.Integration.DynamicsAXQueryServiceReference.NoYes parmShowAllModule {
            get {
                return this.parmShowAllModuleField;
            }
            set {
                if ((this.parmShowAllModuleField.Equals(value) != true)) {
                    this.parmShowAllModuleField = value;
                    this.RaisePropertyChanged("parmShowAllModule");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ERP.Integration.DynamicsAXQueryServiceReference.XppList parmWorkflowTypes {
            get {
                return this.parmWorkflowTypesField;
            }
            set {
                if ((object.ReferenceEquals(this.parmWorkflowTypesField, value) != true)) {
                    this.parmWorkflowTypesField = value;
                    this.RaisePropertyChanged("parmWorkflowTypes");
                }
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TrvProjectLookupQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class TrvProjectLookupQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmCategoryIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmCompanyField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmPersonnelNumberField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmProjectIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmProjectNameField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmCategoryId {
            get {
                return this.parmCategoryIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmCategoryIdField, value) != true)) {
                    this.parmCategoryIdField = value;
                    this.RaisePropertyChanged("parmCategoryId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmCompany {
            get {
                return this.parmCompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.parmCompanyField, value) != true)) {
                    this.parmCompanyField = value;
                    this.RaisePropertyChanged("parmCompany");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmPersonnelNumber {
            get {
                return this.parmPersonnelNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.parmPersonnelNumberField, value) != true)) {
                    this.parmPersonnelNumberField = value;
                    this.RaisePropertyChanged("parmPersonnelNumber");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmProjectId {
            get {
                return this.parmProjectIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmProjectIdField, value) != true)) {
                    this.parmProjectIdField = value;
                    this.RaisePropertyChanged("parmProjectId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmProjectName {
            get {
                return this.parmProjectNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmProjectNameField, value) != true)) {
                    this.parmProjectNameField = value;
                    this.RaisePropertyChanged("parmProjectName");
                }
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="VendAccountQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class VendAccountQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmCompanyField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmVendAccountField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmVendNameField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmCompany {
            get {
                return this.parmCompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.parmCompanyField, value) != true)) {
                    this.parmCompanyField = value;
                    this.RaisePropertyChanged("parmCompany");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmVendAccount {
            get {
                return this.parmVendAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.parmVendAccountField, value) != true)) {
                    this.parmVendAccountField = value;
                    this.RaisePropertyChanged("parmVendAccount");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmVendName {
            get {
                return this.parmVendNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmVendNameField, value) != true)) {
                    this.parmVendNameField = value;
                    this.RaisePropertyChanged("parmVendName");
                }
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PruebaQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class PruebaQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmVendGroupParameterField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmVendGroupParameter {
            get {
                return this.parmVendGroupParameterField;
            }
            set {
                if ((object.ReferenceEquals(this.parmVendGroupParameterField, value) != true)) {
                    this.parmVendGroupParameterField = value;
                    this.RaisePropertyChanged("parmVendGroupParameter");
                }
            }
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="TableSyncQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class TableSyncQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDatareaIdField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmDatetimeLastsyncField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmIncludeDeletesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmOnlyChangesField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDatareaId {
            get {
                return this.parmDatareaIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDatareaIdField, value) != true)) {
                    this.parmDatareaIdField = value;
                    this.RaisePropertyChanged("parmDatareaId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmDatetimeLastsync {
            get {
                return this.parmDatetimeLastsyncField;
            }
            set {
                if ((this.parmDatetimeLastsyncField.Equals(value) != true)) {
                    this.parmDatetimeLastsyncField = value;
                    this.RaisePropertyChanged("parmDatetimeLastsync");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmIncludeDeletes {
            get {
                return this.parmIncludeDeletesField;
            }
            set {
                if ((this.parmIncludeDeletesField.Equals(value) != true)) {
                    this.parmIncludeDeletesField = value;
                    this.RaisePropertyChanged("parmIncludeDeletes");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmOnlyChanges {
            get {
                return this.parmOnlyChangesField;
            }
            set {
                if ((this.parmOnlyChangesField.Equals(value) != true)) {
                    this.parmOnlyChangesField = value;
                    this.RaisePropertyChanged("parmOnlyChanges");
                }
            }
        }
    }
}

#pragma warning restore 1591
