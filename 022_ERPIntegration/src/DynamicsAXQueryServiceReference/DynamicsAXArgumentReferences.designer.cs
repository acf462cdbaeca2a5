namespace ERP.Integration.DynamicsAXQueryServiceReference {
    using System.Runtime.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="KanbanOverviewJobsQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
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
    public partial class KanbanOverviewJobsQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmFilterOnExecutableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmFilterOnStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool parmFilterOnTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.LeanKanbanJobStatus parmKanbanJobStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.LeanKanbanJobType parmKanbanJobTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmLanguageIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private object[] parmPlanActivitiesRecIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private object[] parmQueryArgsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private object[] parmRulesRecIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmFilterOnExecutable {
            get {
                return this.parmFilterOnExecutableField;
            }
            set {
                if ((this.parmFilterOnExecutableField.Equals(value) != true)) {
                    this.parmFilterOnExecutableField = value;
                    this.RaisePropertyChanged("parmFilterOnExecutable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmFilterOnStatus {
            get {
                return this.parmFilterOnStatusField;
            }
            set {
                if ((this.parmFilterOnStatusField.Equals(value) != true)) {
                    this.parmFilterOnStatusField = value;
                    this.RaisePropertyChanged("parmFilterOnStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool parmFilterOnType {
            get {
                return this.parmFilterOnTypeField;
            }
            set {
                if ((this.parmFilterOnTypeField.Equals(value) != true)) {
                    this.parmFilterOnTypeField = value;
                    this.RaisePropertyChanged("parmFilterOnType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ERP.Integration.DynamicsAXQueryServiceReference.LeanKanbanJobStatus parmKanbanJobStatus {
            get {
                return this.parmKanbanJobStatusField;
            }
            set {
                if ((this.parmKanbanJobStatusField.Equals(value) != true)) {
                    this.parmKanbanJobStatusField = value;
                    this.RaisePropertyChanged("parmKanbanJobStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ERP.Integration.DynamicsAXQueryServiceReference.LeanKanbanJobType parmKanbanJobType {
            get {
                return this.parmKanbanJobTypeField;
            }
            set {
                if ((this.parmKanbanJobTypeField.Equals(value) != true)) {
                    this.parmKanbanJobTypeField = value;
                    this.RaisePropertyChanged("parmKanbanJobType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmLanguageId {
            get {
                return this.parmLanguageIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmLanguageIdField, value) != true)) {
                    this.parmLanguageIdField = value;
                    this.RaisePropertyChanged("parmLanguageId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object[] parmPlanActivitiesRecId {
            get {
                return this.parmPlanActivitiesRecIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmPlanActivitiesRecIdField, value) != true)) {
                    this.parmPlanActivitiesRecIdField = value;
                    this.RaisePropertyChanged("parmPlanActivitiesRecId");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object[] parmRulesRecId {
            get {
                return this.parmRulesRecIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmRulesRecIdField, value) != true)) {
                    this.parmRulesRecIdField = value;
                    this.RaisePropertyChanged("parmRulesRecId");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjCalendarQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjCalendarQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;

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
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjCategoryQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjCategoryQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;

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
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjContractQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjContractQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;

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
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjFundingSourceQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjFundingSourceQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.ProjFundingType parmProjFundingTypeField;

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
        public ERP.Integration.DynamicsAXQueryServiceReference.ProjFundingType parmProjFundingType {
            get {
                return this.parmProjFundingTypeField;
            }
            set {
                if ((this.parmProjFundingTypeField.Equals(value) != true)) {
                    this.parmProjFundingTypeField = value;
                    this.RaisePropertyChanged("parmProjFundingType");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjGroupQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjGroupQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ERP.Integration.DynamicsAXQueryServiceReference.ProjType parmProjTypeField;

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
        public ERP.Integration.DynamicsAXQueryServiceReference.ProjType parmProjType {
            get {
                return this.parmProjTypeField;
            }
            set {
                if ((this.parmProjTypeField.Equals(value) != true)) {
                    this.parmProjTypeField = value;
                    this.RaisePropertyChanged("parmProjType");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjLegalEntityCurrencyQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjLegalEntityCurrencyQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmDataArea {
            get {
                return this.parmDataAreaField;
            }
            set {
                if ((object.ReferenceEquals(this.parmDataAreaField, value) != true)) {
                    this.parmDataAreaField = value;
                    this.RaisePropertyChanged("parmDataArea");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjResourceQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjResourceQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmValidFromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime parmValidToField;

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
        public System.DateTime parmValidFrom {
            get {
                return this.parmValidFromField;
            }
            set {
                if ((this.parmValidFromField.Equals(value) != true)) {
                    this.parmValidFromField = value;
                    this.RaisePropertyChanged("parmValidFrom");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime parmValidTo {
            get {
                return this.parmValidToField;
            }
            set {
                if ((this.parmValidToField.Equals(value) != true)) {
                    this.parmValidToField = value;
                    this.RaisePropertyChanged("parmValidTo");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjResourceTeamQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjResourceTeamQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long parmProjRecIdField;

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
        public long parmProjRecId {
            get {
                return this.parmProjRecIdField;
            }
            set {
                if ((this.parmProjRecIdField.Equals(value) != true)) {
                    this.parmProjRecIdField = value;
                    this.RaisePropertyChanged("parmProjRecId");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjSalesCurrencyQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjSalesCurrencyQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjTableQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjTableQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmDataAreaIdField;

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
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjTableRecIDQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjTableRecIDQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmProjIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long parmRecIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmProjId {
            get {
                return this.parmProjIdField;
            }
            set {
                if ((object.ReferenceEquals(this.parmProjIdField, value) != true)) {
                    this.parmProjIdField = value;
                    this.RaisePropertyChanged("parmProjId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long parmRecId {
            get {
                return this.parmRecIdField;
            }
            set {
                if ((this.parmRecIdField.Equals(value) != true)) {
                    this.parmRecIdField = value;
                    this.RaisePropertyChanged("parmRecId");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProjUserCompanyQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class ProjUserCompanyQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parmNetworkAliasField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parmNetworkAlias {
            get {
                return this.parmNetworkAliasField;
            }
            set {
                if ((object.ReferenceEquals(this.parmNetworkAliasField, value) != true)) {
                    this.parmNetworkAliasField = value;
                    this.RaisePropertyChanged("parmNetworkAlias");
                }
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SrsReportProviderQueryBuilderArgs", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public partial class SrsReportProviderQueryBuilderArgs : ERP.Integration.DynamicsAXQueryServiceReference.QueryBuilderArgs {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long dynamicFilterRecIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string dynamicFilterXmlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool isPreviewModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string reportProviderArgsXmlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string reportProviderNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool schemaOnlyField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long dynamicFilterRecId {
            get {
                return this.dynamicFilterRecIdField;
            }
            set {
                if ((this.dynamicFilterRecIdField.Equals(value) != true)) {
                    this.dynamicFilterRecIdField = value;
                    this.RaisePropertyChanged("dynamicFilterRecId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string dynamicFilterXml {
            get {
                return this.dynamicFilterXmlField;
            }
            set {
                if ((object.ReferenceEquals(this.dynamicFilterXmlField, value) != true)) {
                    this.dynamicFilterXmlField = value;
                    this.RaisePropertyChanged("dynamicFilterXml");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool isPreviewMode {
            get {
                return this.isPreviewModeField;
            }
            set {
                if ((this.isPreviewModeField.Equals(value) != true)) {
                    this.isPreviewModeField = value;
                    this.RaisePropertyChanged("isPreviewMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string reportProviderArgsXml {
            get {
                return this.reportProviderArgsXmlField;
            }
            set {
                if ((object.ReferenceEquals(this.reportProviderArgsXmlField, value) != true)) {
                    this.reportProviderArgsXmlField = value;
                    this.RaisePropertyChanged("reportProviderArgsXml");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string reportProviderName {
            get {
                return this.reportProviderNameField;
            }
            set {
                if ((object.ReferenceEquals(this.reportProviderNameField, value) != true)) {
                    this.reportProviderNameField = value;
                    this.RaisePropertyChanged("reportProviderName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool schemaOnly {
            get {
                return this.schemaOnlyField;
            }
            set {
                if ((this.schemaOnlyField.Equals(value) != true)) {
                    this.schemaOnlyField = value;
                    this.RaisePropertyChanged("schemaOnly");
                }
            }
        }
    }
}
