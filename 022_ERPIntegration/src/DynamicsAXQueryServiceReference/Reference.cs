namespace ERP.Integration.DynamicsAXQueryServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataRangeMetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldRangeMetadata))]
    public partial class QueryDataRangeMetadataBase : QueryRangeMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string FieldNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int TableIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string TableNameField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryArrayFieldRangeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryArrayFieldRangeMetadata : QueryDataRangeMetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private int ArrayFieldIndexField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionRangeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedRangeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeRangeMetadata))]
    public partial class QueryDimensionRangeMetadata : QueryRangeMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string DimensionFieldNameField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionAttributeRangeMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryDimensionAttributeRangeMetadata : QueryDimensionRangeMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string AttributeNameField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryRelationMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryRelationMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private ExpansionType ExpansionTypeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string FieldField;

        [System.Runtime.Serialization.OptionalField()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string JoinDataSourceField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string JoinRelationField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string RelatedFieldField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int RelatedFieldIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string RelatedTableField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int RelatedTableIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string TableField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int TableIdField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Field {
            get {
                return this.FieldField;
            }
            set {
                if ((object.ReferenceEquals(this.FieldField, value) != true)) {
                    this.FieldField = value;
                    this.RaisePropertyChanged("Field");
                }
            }
        }
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JoinDataSource {
            get {
                return this.JoinDataSourceField;
            }
            set {
                if ((object.ReferenceEquals(this.JoinDataSourceField, value) != true)) {
                    this.JoinDataSourceField = value;
                    this.RaisePropertyChanged("JoinDataSource");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JoinRelation {
            get {
                return this.JoinRelationField;
            }
            set {
                if ((object.ReferenceEquals(this.JoinRelationField, value) != true)) {
                    this.JoinRelationField = value;
                    this.RaisePropertyChanged("JoinRelation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelatedField {
            get {
                return this.RelatedFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedFieldField, value) != true)) {
                    this.RelatedFieldField = value;
                    this.RaisePropertyChanged("RelatedField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedFieldId {
            get {
                return this.RelatedFieldIdField;
            }
            set {
                if ((this.RelatedFieldIdField.Equals(value) != true)) {
                    this.RelatedFieldIdField = value;
                    this.RaisePropertyChanged("RelatedFieldId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelatedTable {
            get {
                return this.RelatedTableField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedTableField, value) != true)) {
                    this.RelatedTableField = value;
                    this.RaisePropertyChanged("RelatedTable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedTableId {
            get {
                return this.RelatedTableIdField;
            }
            set {
                if ((this.RelatedTableIdField.Equals(value) != true)) {
                    this.RelatedTableIdField = value;
                    this.RaisePropertyChanged("RelatedTableId");
                }
            }
        }
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeFilterMetadata))]
    public partial class QueryFilterMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private string DataSourceNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private RangeStatus StatusField;
        
        [System.Runtime.Serialization.OptionalField()]
        private QueryRangeType TypeField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataSourceName {
            get {
                return this.DataSourceNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourceNameField, value) != true)) {
                    this.DataSourceNameField = value;
                    this.RaisePropertyChanged("DataSourceName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RangeStatus Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QueryRangeType Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataFilterMetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldFilterMetadata))]
    public partial class QueryDataFilterMetadataBase : QueryFilterMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string FieldNameField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryArrayFieldFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryArrayFieldFilterMetadata : QueryDataFilterMetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private int ArrayFieldIndexField;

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeFilterMetadata))]
    public partial class QueryDimensionFilterMetadata : QueryFilterMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string DimensionFieldNameField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionAttributeFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryDimensionAttributeFilterMetadata : QueryDimensionFilterMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string AttributeNameField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryGroupByMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataGroupByMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataGroupByMetadata))]
    public partial class QueryGroupByMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private string DataSourceNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataSourceName {
            get {
                return this.DataSourceNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourceNameField, value) != true)) {
                    this.DataSourceNameField = value;
                    this.RaisePropertyChanged("DataSourceName");
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataGroupByMetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldGroupByMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataGroupByMetadata))]
    public partial class QueryDataGroupByMetadataBase : QueryGroupByMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private int FieldIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string FieldNameField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryArrayFieldGroupByMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryArrayFieldGroupByMetadata : QueryDataGroupByMetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private int ArrayFieldIndexField;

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryHavingFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataHavingFilterMetadataBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeHavingFilterMetadata))]
    public partial class QueryHavingFilterMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private AggregateFunction AggregateFunctionField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string DataSourceNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private RangeStatus StatusField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AggregateFunction AggregateFunction {
            get {
                return this.AggregateFunctionField;
            }
            set {
                if ((this.AggregateFunctionField.Equals(value) != true)) {
                    this.AggregateFunctionField = value;
                    this.RaisePropertyChanged("AggregateFunction");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataSourceName {
            get {
                return this.DataSourceNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DataSourceNameField, value) != true)) {
                    this.DataSourceNameField = value;
                    this.RaisePropertyChanged("DataSourceName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RangeStatus Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDataHavingFilterMetadataBase", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDataHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryArrayFieldHavingFilterMetadata))]
    public partial class QueryDataHavingFilterMetadataBase : QueryHavingFilterMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string FieldNameField;
        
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryArrayFieldHavingFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryArrayFieldHavingFilterMetadata : QueryDataHavingFilterMetadataBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private int ArrayFieldIndexField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionHavingFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionDenormalizedHavingFilterMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(QueryDimensionAttributeHavingFilterMetadata))]
    public partial class QueryDimensionHavingFilterMetadata : QueryHavingFilterMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string DimensionFieldNameField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryDimensionAttributeHavingFilterMetadata", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Se" +
        "rvices.Metadata.Contracts")]
    public partial class QueryDimensionAttributeHavingFilterMetadata : QueryDimensionHavingFilterMetadata {
        
        [System.Runtime.Serialization.OptionalField()]
        private string AttributeNameField;
        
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
}
