namespace ERP.Integration.DynamicsAXQueryServiceReference {
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="MetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataSourceMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAccountStructureFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeValueDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAccountStructureDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumSymbolFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumLabelFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFieldMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryCalculatedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataRangeMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryRelationMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataGroupByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataHavingFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataOrderByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeOrderByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MetadataBase : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataSourceMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataSourceMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryDataSourceMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CompanyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ConcurrencyModel ConcurrencyModelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryDataSourceMetadata[] DataSourcesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DynamicFieldListField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ExpansionType ExpansionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FetchMode FetchModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryFieldMetadata[] FieldsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FirstFastField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FirstOnlyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasRelationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private JoinMode JoinModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OrderMode OrderModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryRangeMetadata[] RangesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private QueryRelationMetadata[] RelationsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SelectWithRepeatableReadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private UnionType UnionTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool UpdateField;
        
        /// <summary>
        /// Represents Data Source Company
        /// 
        /// This only applies to user sessions based on express companies.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Company {
            get {
                return this.CompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.CompanyField, value) != true)) {
                    this.CompanyField = value;
                    this.RaisePropertyChanged("Company");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.ConcurrencyModel" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConcurrencyModel ConcurrencyModel {
            get {
                return this.ConcurrencyModelField;
            }
            set {
                if ((this.ConcurrencyModelField.Equals(value) != true)) {
                    this.ConcurrencyModelField = value;
                    this.RaisePropertyChanged("ConcurrencyModel");
                }
            }
        }
        
        /// <summary>
        /// Represents child Data Sources.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryDataSourceMetadata[] DataSources {
            get {
                return this.DataSourcesField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourcesField, value) != true)) {
                    this.DataSourcesField = value;
                    this.RaisePropertyChanged("DataSources");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Dynamic Fields List.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DynamicFieldList {
            get {
                return this.DynamicFieldListField;
            }
            set {
                if ((this.DynamicFieldListField.Equals(value) != true)) {
                    this.DynamicFieldListField = value;
                    this.RaisePropertyChanged("DynamicFieldList");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Enablement.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                if ((this.EnabledField.Equals(value) != true)) {
                    this.EnabledField = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.ExpansionType" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ExpansionType ExpansionType {
            get {
                return this.ExpansionTypeField;
            }
            set {
                if ((this.ExpansionTypeField.Equals(value) != true)) {
                    this.ExpansionTypeField = value;
                    this.RaisePropertyChanged("ExpansionType");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.FetchMode" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FetchMode FetchMode {
            get {
                return this.FetchModeField;
            }
            set {
                if ((this.FetchModeField.Equals(value) != true)) {
                    this.FetchModeField = value;
                    this.RaisePropertyChanged("FetchMode");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryFieldMetadata" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryFieldMetadata[] Fields {
            get {
                return this.FieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldsField, value) != true)) {
                    this.FieldsField = value;
                    this.RaisePropertyChanged("Fields");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source First Fast.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FirstFast {
            get {
                return this.FirstFastField;
            }
            set {
                if ((this.FirstFastField.Equals(value) != true)) {
                    this.FirstFastField = value;
                    this.RaisePropertyChanged("FirstFast");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source First Only.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FirstOnly {
            get {
                return this.FirstOnlyField;
            }
            set {
                if ((this.FirstOnlyField.Equals(value) != true)) {
                    this.FirstOnlyField = value;
                    this.RaisePropertyChanged("FirstOnly");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Has Relations.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasRelations {
            get {
                return this.HasRelationsField;
            }
            set {
                if ((this.HasRelationsField.Equals(value) != true)) {
                    this.HasRelationsField = value;
                    this.RaisePropertyChanged("HasRelations");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.JoinMode" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public JoinMode JoinMode {
            get {
                return this.JoinModeField;
            }
            set {
                if ((this.JoinModeField.Equals(value) != true)) {
                    this.JoinModeField = value;
                    this.RaisePropertyChanged("JoinMode");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataSourceMetadata.LabelId" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId {
            get {
                return this.LabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true)) {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.OrderMode" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OrderMode OrderMode {
            get {
                return this.OrderModeField;
            }
            set {
                if ((this.OrderModeField.Equals(value) != true)) {
                    this.OrderModeField = value;
                    this.RaisePropertyChanged("OrderMode");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryRangeMetadata" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryRangeMetadata[] Ranges {
            get {
                return this.RangesField;
            }
            set {
                if ((object.ReferenceEquals(this.RangesField, value) != true)) {
                    this.RangesField = value;
                    this.RaisePropertyChanged("Ranges");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryRelationMetadata" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryRelationMetadata[] Relations {
            get {
                return this.RelationsField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationsField, value) != true)) {
                    this.RelationsField = value;
                    this.RaisePropertyChanged("Relations");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Select With Repeatable Read.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SelectWithRepeatableRead {
            get {
                return this.SelectWithRepeatableReadField;
            }
            set {
                if ((this.SelectWithRepeatableReadField.Equals(value) != true)) {
                    this.SelectWithRepeatableReadField = value;
                    this.RaisePropertyChanged("SelectWithRepeatableRead");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Table.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Table {
            get {
                return this.TableField;
            }
            set {
                if ((object.ReferenceEquals(this.TableField, value) != true)) {
                    this.TableField = value;
                    this.RaisePropertyChanged("Table");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Table Id.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TableId {
            get {
                return this.TableIdField;
            }
            set {
                if ((this.TableIdField.Equals(value) != true)) {
                    this.TableIdField = value;
                    this.RaisePropertyChanged("TableId");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.UnionType" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UnionType UnionType {
            get {
                return this.UnionTypeField;
            }
            set {
                if ((this.UnionTypeField.Equals(value) != true)) {
                    this.UnionTypeField = value;
                    this.RaisePropertyChanged("UnionType");
                }
            }
        }
        
        /// <summary>
        /// Represents Data Source Update
        /// 
        /// If this is false then the Query Result data sources cannot be updated.
        /// By default is false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Update {
            get {
                return this.UpdateField;
            }
            set {
                if ((this.UpdateField.Equals(value) != true)) {
                    this.UpdateField = value;
                    this.RaisePropertyChanged("Update");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAccountStructureFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeValueDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAccountStructureDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumSymbolFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumLabelFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFieldMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryCalculatedFieldMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryFieldMetadata : MetadataBase {
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDimensionFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAccountStructureFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeValueDescriptionFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAccountStructureDescriptionFieldMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryDimensionFieldMetadata : QueryFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DimensionFieldNameField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDimensionFieldMetadata.DimensionFieldName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DimensionFieldName {
            get {
                return this.DimensionFieldNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DimensionFieldNameField, value) != true)) {
                    this.DimensionFieldNameField = value;
                    this.RaisePropertyChanged("DimensionFieldName");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDimensionAttributeFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionAttributeFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryDimensionAttributeFieldMetadata : QueryDimensionFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttributeNameField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDimensionAttributeFieldMetadata.AttributeName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeName {
            get {
                return this.AttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributeNameField, value) != true)) {
                    this.AttributeNameField = value;
                    this.RaisePropertyChanged("AttributeName");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDimensionAttributeValueDescriptionFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionAttributeValueDescriptionFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryDimensionAttributeValueDescriptionFieldMetadata : QueryDimensionFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttributeNameField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDimensionAttributeValueDescriptionFieldMetadata.AttributeName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeName {
            get {
                return this.AttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributeNameField, value) != true)) {
                    this.AttributeNameField = value;
                    this.RaisePropertyChanged("AttributeName");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryEnumAttributeFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryEnumAttributeFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumSymbolFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryEnumLabelFieldMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryEnumAttributeFieldMetadata : QueryFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EnumFieldNameField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryEnumAttributeFieldMetadata.EnumFieldName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EnumFieldName {
            get {
                return this.EnumFieldNameField;
            }
            set {
                if ((object.ReferenceEquals(this.EnumFieldNameField, value) != true)) {
                    this.EnumFieldNameField = value;
                    this.RaisePropertyChanged("EnumFieldName");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadataBase" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataFieldMetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFieldMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryDataFieldMetadataBase : QueryFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FieldNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SelectionField SelectionFieldField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TableNameField;
        
        /// <summary>
        /// Represents Query Data <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadataBase.FieldId" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FieldId {
            get {
                return this.FieldIdField;
            }
            set {
                if ((this.FieldIdField.Equals(value) != true)) {
                    this.FieldIdField = value;
                    this.RaisePropertyChanged("FieldId");
                }
            }
        }
        
        /// <summary>
        /// Represents Query Data <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadataBase.FieldName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FieldName {
            get {
                return this.FieldNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldNameField, value) != true)) {
                    this.FieldNameField = value;
                    this.RaisePropertyChanged("FieldName");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadataBase.SelectionField" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SelectionField SelectionField {
            get {
                return this.SelectionFieldField;
            }
            set {
                if ((this.SelectionFieldField.Equals(value) != true)) {
                    this.SelectionFieldField = value;
                    this.RaisePropertyChanged("SelectionField");
                }
            }
        }
        
        /// <summary>
        /// Represents Query Data <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadataBase.TableId" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TableId {
            get {
                return this.TableIdField;
            }
            set {
                if ((this.TableIdField.Equals(value) != true)) {
                    this.TableIdField = value;
                    this.RaisePropertyChanged("TableId");
                }
            }
        }
        
        /// <summary>
        /// Represents Query Data <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryDataFieldMetadataBase.TableName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TableName {
            get {
                return this.TableNameField;
            }
            set {
                if ((object.ReferenceEquals(this.TableNameField, value) != true)) {
                    this.TableNameField = value;
                    this.RaisePropertyChanged("TableName");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryArrayFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryArrayFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryArrayFieldMetadata : QueryDataFieldMetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ArrayFieldIndexField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryArrayFieldMetadata.ArrayFieldIndex" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ArrayFieldIndex {
            get {
                return this.ArrayFieldIndexField;
            }
            set {
                if ((this.ArrayFieldIndexField.Equals(value) != true)) {
                    this.ArrayFieldIndexField = value;
                    this.RaisePropertyChanged("ArrayFieldIndex");
                }
            }
        }
    }
    
    /// <summary>
    /// <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryCalculatedFieldMetadata" />
    /// .
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryCalculatedFieldMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryCalculatedFieldMetadata : QueryFieldMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MethodNameField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryCalculatedFieldMetadata.MethodName" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MethodName {
            get {
                return this.MethodNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MethodNameField, value) != true)) {
                    this.MethodNameField = value;
                    this.RaisePropertyChanged("MethodName");
                }
            }
        }
    }
    
    /// <summary>
    /// Represents a Query Range Metadata
    /// This is primarily used at the metadataquerying services level to provide a higher level abstaction
    /// in order to be independent of the AIF protocol.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryRangeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataRangeMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeRangeMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class QueryRangeMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RangeStatus RangeStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ValueField;
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryRangeMetadata.Enabled" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled {
            get {
                return this.EnabledField;
            }
            set {
                if ((this.EnabledField.Equals(value) != true)) {
                    this.EnabledField = value;
                    this.RaisePropertyChanged("Enabled");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryRangeMetadata.LabelId" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LabelId {
            get {
                return this.LabelIdField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelIdField, value) != true)) {
                    this.LabelIdField = value;
                    this.RaisePropertyChanged("LabelId");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryRangeMetadata.Name" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Represents Query Range <see cref="T:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.RangeStatus" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RangeStatus RangeStatus {
            get {
                return this.RangeStatusField;
            }
            set {
                if ((this.RangeStatusField.Equals(value) != true)) {
                    this.RangeStatusField = value;
                    this.RaisePropertyChanged("RangeStatus");
                }
            }
        }
        
        /// <summary>
        /// Represents <see cref="P:Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts.QueryRangeMetadata.Value" />
        /// .
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ValueField, value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
    }
}
