namespace ERP.Integration.DynamicsAXQueryServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.QueryService")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.KanbanOverviewQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SRSQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.CustAccountQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.HierarchyLinkTableQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.KanbanOverviewJobsQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjCalendarQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjCategoryQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjContractQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjFundingSourceQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjGroupQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjLegalEntityCurrencyQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjResourceQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjResourceTeamQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjSalesCurrencyQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjTableQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjTableRecIDQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.ProjUserCompanyQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SrsReportProviderQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.SysWorkflowModelWorkflowQueryArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TrvProjectLookupQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.VendAccountQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.PruebaQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TableSyncQueryBuilderArgs))]
    public class QueryBuilderArgs : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool JoinPolymorphicTablesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnFlatDataSetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnOnlyVisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.TimeZonePreference TimeZonePreferenceField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool JoinPolymorphicTables {
            get {
                return this.JoinPolymorphicTablesField;
            }
            set {
                if ((this.JoinPolymorphicTablesField.Equals(value) != true)) {
                    this.JoinPolymorphicTablesField = value;
                    this.RaisePropertyChanged("JoinPolymorphicTables");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnFlatDataSet {
            get {
                return this.ReturnFlatDataSetField;
            }
            set {
                if ((this.ReturnFlatDataSetField.Equals(value) != true)) {
                    this.ReturnFlatDataSetField = value;
                    this.RaisePropertyChanged("ReturnFlatDataSet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnOnlyVisible {
            get {
                return this.ReturnOnlyVisibleField;
            }
            set {
                if ((this.ReturnOnlyVisibleField.Equals(value) != true)) {
                    this.ReturnOnlyVisibleField = value;
                    this.RaisePropertyChanged("ReturnOnlyVisible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ERP.Integration.DynamicsAXQueryServiceReference.TimeZonePreference TimeZonePreference {
            get {
                return this.TimeZonePreferenceField;
            }
            set {
                if ((this.TimeZonePreferenceField.Equals(value) != true)) {
                    this.TimeZonePreferenceField = value;
                    this.RaisePropertyChanged("TimeZonePreference");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler? propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KanbanOverviewQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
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
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.XppList))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.Types))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TrvProjectLookupQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.VendAccountQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.PruebaQueryBuilderArgs))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ERP.Integration.DynamicsAXQueryServiceReference.TableSyncQueryBuilderArgs))]
    public class KanbanOverviewQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmActiveDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private object[] parmQueryArgsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmActiveDateTime {
            get {
                return this.parmActiveDateTimeField;
            }
            set {
                if ((this.parmActiveDateTimeField.Equals(value) != true)) {
                    this.parmActiveDateTimeField = value;
                    this.RaisePropertyChanged("parmActiveDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object[] parmQueryArgs {
            get {
                return this.parmQueryArgsField;
            }
            set {
                if ((object.ReferenceEquals(this.parmQueryArgsField, value) != true)) {
                    this.parmQueryArgsField = value;
                    this.RaisePropertyChanged("parmQueryArgs");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SRSQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class SRSQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long parmReportQueryIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long parmReportQueryId {
            get {
                return this.parmReportQueryIdField;
            }
            set {
                if ((this.parmReportQueryIdField.Equals(value) != true)) {
                    this.parmReportQueryIdField = value;
                    this.RaisePropertyChanged("parmReportQueryId");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustAccountQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class CustAccountQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmCompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmCustAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmCustNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmCustAccount {
            get {
                return this.parmCustAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.parmCustAccountField, value) != true)) {
                    this.parmCustAccountField = value;
                    this.RaisePropertyChanged("parmCustAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmCustName {
            get {
                return this.parmCustNameField;
            }
            set {
                if ((object.ReferenceEquals(this.parmCustNameField, value) != true)) {
                    this.parmCustNameField = value;
                    this.RaisePropertyChanged("parmCustName");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HierarchyLinkTableQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public class HierarchyLinkTableQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long parmRefRecIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDataAreaId {
            get {
                return this.parmDataAreaIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDataAreaIdField, value) != true)) {
                    this.parmDataAreaIdField = value;
                    this.RaisePropertyChanged("parmDataAreaId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long parmRefRecId {
            get {
                return this.parmRefRecIdField;
            }
            set {
                if ((this.parmRefRecIdField.Equals(value) != true)) {
                    this.parmRefRecIdField = value;
                    this.RaisePropertyChanged("parmRefRecId");
                }
            }
        }
    }
}
