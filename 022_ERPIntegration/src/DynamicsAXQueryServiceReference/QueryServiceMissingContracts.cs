// Written for the Dynamics AX 2012 query service reference (IQueryService, QueryServiceClient in this folder):
// the data contracts, message contracts and enums that the generated files name (member types, KnownType
// lists, operation signatures) and that were not shipped with them. Data contract names and XML namespaces
// follow the neighbouring generated types so that DataContractSerializer writes what AIF expects.
#pragma warning disable 1591

namespace ERP.Integration.DynamicsAXQueryServiceReference {
    using System.Runtime.Serialization;

    /// <summary>
    /// DataContractSerializer compares both the contract name and the namespace of every element
    /// and type marker it reads, so these strings must match the service's schemas character for
    /// character. Each follows the default pattern of the datacontract.org prefix plus a CLR
    /// namespace. If one does not match, members come back empty or the read fails.
    /// </summary>
    internal static class AxContractNamespaces {
        public const string Metadata = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata";
        public const string Contracts = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Contracts";
        /// <summary>
        /// Framework enums such as SortOrder, QueryType and Literals take this namespace.
        /// </summary>
        public const string Enums = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.Metadata.Enums";
        /// <summary>
        /// Paging, all of its subclasses, DataSourceRecordLimit and ExternalContext use this
        /// namespace. The type marker on a paging element therefore names both the subclass and
        /// this namespace.
        /// </summary>
        public const string QueryService = "http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.AX.Framework.Services.QueryService";
        /// <summary>
        /// The application base enums below (NoYes, ProjFundingType, ProjType, Types) live here
        /// rather than in Enums. Moving one of them between the two constants would stop it
        /// matching the service.
        /// </summary>
        public const string Application = "http://schemas.datacontract.org/2004/07/Dynamics.Ax.Application";
    }

    #region Message contracts (responses of IQueryService)

    /// <summary>
    /// IsWrapped puts the body members inside one ExecuteQueryResponse element in the tempuri.org
    /// namespace. Each body element takes its field's name by default, so renaming a field or the
    /// wrapper breaks the match with the reply unless an explicit Name is added.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteQueryResponse {
        /// <summary>
        /// Order 0 makes the result set the first element in the wrapper. DataSet writes and reads
        /// its own schema together with the rows, so the caller gets the tables and their columns
        /// from this one member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet ExecuteQueryResult;

        /// <summary>
        /// Order 1 places the paging element after the result. The paging object comes back from
        /// the service in this member as a newly read instance. For value-based paging, the caller
        /// takes the next bookmark from here, because the object it sent is not updated in place.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Paging paging;

        public ExecuteQueryResponse() { }

        /// <summary>
        /// The parameter names repeat the field names, so the this. qualification is what stops
        /// each parameter from being assigned to itself.
        /// </summary>
        public ExecuteQueryResponse(System.Data.DataSet ExecuteQueryResult, Paging paging) {
            this.ExecuteQueryResult = ExecuteQueryResult;
            this.paging = paging;
        }
    }

    /// <summary>
    /// Wrapped like ExecuteQueryResponse, with a third body member for the row count.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteQueryWithExternalContextResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteQueryWithExternalContextResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet ExecuteQueryWithExternalContextResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Paging paging;

        /// <summary>
        /// Order 2 makes the count the last element. As a long it has no null state, so a value of
        /// 0 cannot be told apart from a count the reply did not carry.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public long rowCount;

        public ExecuteQueryWithExternalContextResponse() { }

        /// <summary>
        /// Fills the three body members in their wire order: result, then paging, then row count.
        /// </summary>
        public ExecuteQueryWithExternalContextResponse(System.Data.DataSet ExecuteQueryWithExternalContextResult, Paging paging, long rowCount) {
            this.ExecuteQueryWithExternalContextResult = ExecuteQueryWithExternalContextResult;
            this.paging = paging;
            this.rowCount = rowCount;
        }
    }

    /// <summary>
    /// Reply of the static query call. It is shaped like ExecuteQueryResponse, and only the wrapper
    /// name and the result field name differ.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteStaticQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteStaticQueryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet ExecuteStaticQueryResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Paging paging;

        public ExecuteStaticQueryResponse() { }

        public ExecuteStaticQueryResponse(System.Data.DataSet ExecuteStaticQueryResult, Paging paging) {
            this.ExecuteStaticQueryResult = ExecuteStaticQueryResult;
            this.paging = paging;
        }
    }

    /// <summary>
    /// Reply of the dynamic query call: again a wrapped result set followed by the paging object
    /// the service returns.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExecuteDynamicQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ExecuteDynamicQueryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet ExecuteDynamicQueryResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Paging paging;

        public ExecuteDynamicQueryResponse() { }

        public ExecuteDynamicQueryResponse(System.Data.DataSet ExecuteDynamicQueryResult, Paging paging) {
            this.ExecuteDynamicQueryResult = ExecuteDynamicQueryResult;
            this.paging = paging;
        }
    }

    #endregion

    #region Query metadata

    [DataContract(Name="QueryMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryMetadata : MetadataBase {
        /// <summary>
        /// With no explicit Order, DataContractSerializer writes these members after the base
        /// contract's members and sorted alphabetically by name, not in the order declared here. A
        /// new member therefore lands on the wire according to its name.
        /// </summary>
        [DataMember] public bool AllowCrossCompany { get; set; }
        /// <summary>
        /// Null and empty are different on the wire. A null array is written as a nil element,
        /// while an empty array is written as an element with no children.
        /// </summary>
        [DataMember] public QueryDataSourceMetadata[] DataSources { get; set; }
        [DataMember] public Literals Literals { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Enum members travel as their member name. For example, QueryType.Union goes out as the
        /// text Union, not as 1.
        /// </summary>
        [DataMember] public QueryType QueryType { get; set; }
        [DataMember] public bool ReturnFlatDataSet { get; set; }
        [DataMember] public TimeZonePreference TimeZonePreference { get; set; }
        [DataMember] public ValidTimeStateQueryType ValidTimeStateQueryType { get; set; }
        /// <summary>
        /// DateTime has no null state, so both validity dates are always sent. A date left unset
        /// goes out as DateTime.MinValue, whichever ValidTimeStateQueryType is chosen.
        /// </summary>
        [DataMember] public System.DateTime ValidTimeStateValidFromDate { get; set; }
        [DataMember] public System.DateTime ValidTimeStateValidToDate { get; set; }
    }

    [DataContract(Name="QueryDataFieldMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataFieldMetadata : QueryDataFieldMetadataBase { }

    [DataContract(Name="QueryDimensionDenormalizedFieldMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionDenormalizedFieldMetadata : QueryDimensionFieldMetadata { }

    [DataContract(Name="QueryDimensionAccountStructureFieldMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionAccountStructureFieldMetadata : QueryDimensionFieldMetadata { }

    [DataContract(Name="QueryDimensionAccountStructureDescriptionFieldMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionAccountStructureDescriptionFieldMetadata : QueryDimensionFieldMetadata { }

    [DataContract(Name="QueryEnumSymbolFieldMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryEnumSymbolFieldMetadata : QueryEnumAttributeFieldMetadata { }

    [DataContract(Name="QueryEnumLabelFieldMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryEnumLabelFieldMetadata : QueryEnumAttributeFieldMetadata { }

    [DataContract(Name="QueryDataRangeMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataRangeMetadata : QueryDataRangeMetadataBase { }

    [DataContract(Name="QueryDimensionDenormalizedRangeMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionDenormalizedRangeMetadata : QueryDimensionRangeMetadata { }

    [DataContract(Name="QueryDataFilterMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataFilterMetadata : QueryDataFilterMetadataBase { }

    [DataContract(Name="QueryDimensionDenormalizedFilterMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionDenormalizedFilterMetadata : QueryDimensionFilterMetadata { }

    [DataContract(Name="QueryDataGroupByMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataGroupByMetadata : QueryDataGroupByMetadataBase { }

    [DataContract(Name="QueryDataHavingFilterMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataHavingFilterMetadata : QueryDataHavingFilterMetadataBase { }

    [DataContract(Name="QueryDimensionDenormalizedHavingFilterMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionDenormalizedHavingFilterMetadata : QueryDimensionHavingFilterMetadata { }

    /// <summary>Sort order of a query: on a data source field, an array field element or a dimension.</summary>
    [DataContract(Name="QueryOrderByMetadata", Namespace=AxContractNamespaces.Contracts)]
    [KnownType(typeof(QueryDataOrderByMetadataBase))]
    [KnownType(typeof(QueryDataOrderByMetadata))]
    [KnownType(typeof(QueryArrayFieldOrderByMetadata))]
    [KnownType(typeof(QueryDimensionOrderByMetadata))]
    [KnownType(typeof(QueryDimensionDenormalizedOrderByMetadata))]
    [KnownType(typeof(QueryDimensionAttributeOrderByMetadata))]
    public partial class QueryOrderByMetadata : MetadataBase {
        /// <summary>
        /// Names the query data source the sort applies to. Every order-by subclass inherits it
        /// along with SortOrder.
        /// </summary>
        [DataMember] public string DataSource { get; set; }
        /// <summary>
        /// A new object sorts Ascending, because Ascending is the enum's zero member.
        /// </summary>
        [DataMember] public SortOrder SortOrder { get; set; }
    }

    [DataContract(Name="QueryDataOrderByMetadataBase", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataOrderByMetadataBase : QueryOrderByMetadata {
        /// <summary>
        /// Field of that data source to sort on. QueryArrayFieldOrderByMetadata adds an array
        /// element on top of this field.
        /// </summary>
        [DataMember] public string FieldName { get; set; }
    }

    [DataContract(Name="QueryDataOrderByMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDataOrderByMetadata : QueryDataOrderByMetadataBase { }

    [DataContract(Name="QueryArrayFieldOrderByMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryArrayFieldOrderByMetadata : QueryDataOrderByMetadataBase {
        /// <summary>
        /// As an int, an unset index is still written, as 0. Set it explicitly whenever the array
        /// element matters.
        /// </summary>
        [DataMember] public int ArrayIndex { get; set; }
    }

    [DataContract(Name="QueryDimensionOrderByMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionOrderByMetadata : QueryOrderByMetadata {
        /// <summary>
        /// This branch declares its own FieldName beside the dimension attribute, separate from
        /// QueryDataOrderByMetadataBase.FieldName. The two classes are siblings under
        /// QueryOrderByMetadata, so code reading a field name must first test which concrete type
        /// it holds.
        /// </summary>
        [DataMember] public string DimensionAttribute { get; set; }
        [DataMember] public string FieldName { get; set; }
    }

    [DataContract(Name="QueryDimensionDenormalizedOrderByMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionDenormalizedOrderByMetadata : QueryDimensionOrderByMetadata { }

    [DataContract(Name="QueryDimensionAttributeOrderByMetadata", Namespace=AxContractNamespaces.Contracts)]
    public partial class QueryDimensionAttributeOrderByMetadata : QueryDimensionOrderByMetadata { }

    #endregion

    #region Paging and context

    /// <summary>Paging of a query result; null asks for the whole result in one response.</summary>
    [DataContract(Name="Paging", Namespace=AxContractNamespaces.QueryService)]
    [KnownType(typeof(PositionBasedPaging))]
    [KnownType(typeof(ValueBasedPagingBase))]
    [KnownType(typeof(ValueBasedPaging))]
    [KnownType(typeof(TopLevelValueBasedPaging))]
    [KnownType(typeof(AdvancedValueBasedPaging))]
    public abstract partial class Paging : IExtensibleDataObject {
        /// <summary>
        /// Paging is abstract, so a caller always sends one of the KnownType subclasses, and the
        /// serializer marks the element with that subclass's contract name. Through
        /// IExtensibleDataObject, members this class does not declare are kept here when read and
        /// written back when the same object is sent again. This lets a returned paging object be
        /// passed to the next call without losing fields.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>Pages by row position: NumberOfRecordsToFetch rows from StartingPosition (1-based).</summary>
    [DataContract(Name="PositionBasedPaging", Namespace=AxContractNamespaces.QueryService)]
    public partial class PositionBasedPaging : Paging {
        /// <summary>
        /// Rows per page. For example, StartingPosition 101 with 50 here asks for rows 101 to 150,
        /// and the following page starts at 151.
        /// </summary>
        [DataMember] public long NumberOfRecordsToFetch { get; set; }
        [DataMember] public long StartingPosition { get; set; }
    }

    /// <summary>Pages by key values: the service keeps the bookmark and returns it with each page.</summary>
    [DataContract(Name="ValueBasedPagingBase", Namespace=AxContractNamespaces.QueryService)]
    public abstract partial class ValueBasedPagingBase : Paging {
        /// <summary>
        /// Kept as a plain string and carried between calls. A null bookmark is written as a nil
        /// element.
        /// </summary>
        [DataMember] public string Bookmark { get; set; }
    }

    [DataContract(Name="ValueBasedPaging", Namespace=AxContractNamespaces.QueryService)]
    public partial class ValueBasedPaging : ValueBasedPagingBase {
        /// <summary>
        /// A single row limit for each page. TopLevelValueBasedPaging declares a RecordLimit of its
        /// own, and the two are separate members of separate contracts.
        /// </summary>
        [DataMember] public long RecordLimit { get; set; }
    }

    [DataContract(Name="TopLevelValueBasedPaging", Namespace=AxContractNamespaces.QueryService)]
    public partial class TopLevelValueBasedPaging : ValueBasedPagingBase {
        /// <summary>
        /// Same name and type as ValueBasedPaging.RecordLimit but not shared through the base
        /// class. Code holding a ValueBasedPagingBase must cast to the concrete type to reach
        /// either limit.
        /// </summary>
        [DataMember] public long RecordLimit { get; set; }
    }

    [DataContract(Name="AdvancedValueBasedPaging", Namespace=AxContractNamespaces.QueryService)]
    public partial class AdvancedValueBasedPaging : ValueBasedPagingBase {
        /// <summary>
        /// Replaces the single limit with one entry per data source. A null array is written as a
        /// nil element.
        /// </summary>
        [DataMember] public DataSourceRecordLimit[] DataSourceRecordLimits { get; set; }
    }

    /// <summary>Row limit for one data source under AdvancedValueBasedPaging.</summary>
    [DataContract(Name="DataSourceRecordLimit", Namespace=AxContractNamespaces.QueryService)]
    public partial class DataSourceRecordLimit : IExtensibleDataObject {
        /// <summary>
        /// Members read from the service that this class does not declare are kept here and written
        /// back out if the object is sent again.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public string DataSourceName { get; set; }
        /// <summary>
        /// A long with no null state, so a limit left unset goes out as 0.
        /// </summary>
        [DataMember] public long RecordLimit { get; set; }
    }

    /// <summary>Context of an external caller, handed through to AX with the query.</summary>
    [DataContract(Name="ExternalContext", Namespace=AxContractNamespaces.QueryService)]
    public partial class ExternalContext : IExtensibleDataObject {
        /// <summary>
        /// Keeps undeclared members across a round trip, as Paging does.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// Company and Language are reference members, so a null value is written as a nil element
        /// rather than being left out.
        /// </summary>
        [DataMember] public string Company { get; set; }
        [DataMember] public string Language { get; set; }
    }

    #endregion

    #region Enums

    /// <summary>
    /// Enum contracts are matched by member name, so the names below must equal the service's
    /// names. The int values matter only to C# code that casts to or from them.
    /// </summary>
    [DataContract(Name="Literals", Namespace=AxContractNamespaces.Enums)]
    public enum Literals : int {
        /// <summary>
        /// Default is the zero value, so a QueryMetadata built without setting Literals sends
        /// Default.
        /// </summary>
        [EnumMember] Default = 0,
        [EnumMember] ForceLiterals = 1,
        [EnumMember] ForcePlaceholders = 2,
    }

    /// <summary>
    /// Written by name, so OrderBy and GroupBy go out as those words whatever their ints are.
    /// </summary>
    [DataContract(Name="OrderMode", Namespace=AxContractNamespaces.Enums)]
    public enum OrderMode : int {
        [EnumMember] OrderBy = 0,
        [EnumMember] GroupBy = 1,
    }

    /// <summary>
    /// Value is the zero member and is what a new instance holds.
    /// </summary>
    [DataContract(Name="QueryRangeType", Namespace=AxContractNamespaces.Enums)]
    public enum QueryRangeType : int {
        [EnumMember] Value = 0,
        [EnumMember] Expression = 1,
    }

    /// <summary>
    /// Join is zero, so QueryMetadata.QueryType stays Join unless it is set to Union.
    /// </summary>
    [DataContract(Name="QueryType", Namespace=AxContractNamespaces.Enums)]
    public enum QueryType : int {
        [EnumMember] Join = 0,
        [EnumMember] Union = 1,
    }

    /// <summary>
    /// Open is the zero value, so a status left unset is sent as Open.
    /// </summary>
    [DataContract(Name="RangeStatus", Namespace=AxContractNamespaces.Enums)]
    public enum RangeStatus : int {
        [EnumMember] Open = 0,
        [EnumMember] Locked = 1,
        [EnumMember] Hidden = 2,
    }

    /// <summary>
    /// Database is the zero value. The other members name aggregates and are sent by name.
    /// </summary>
    [DataContract(Name="SelectionField", Namespace=AxContractNamespaces.Enums)]
    public enum SelectionField : int {
        [EnumMember] Database = 0,
        [EnumMember] Sum = 1,
        [EnumMember] Avg = 2,
        [EnumMember] Count = 3,
        [EnumMember] Min = 4,
        [EnumMember] Max = 5,
    }

    /// <summary>
    /// Ascending is the zero value used by a new QueryOrderByMetadata.
    /// </summary>
    [DataContract(Name="SortOrder", Namespace=AxContractNamespaces.Enums)]
    public enum SortOrder : int {
        [EnumMember] Ascending = 0,
        [EnumMember] Descending = 1,
    }

    /// <summary>
    /// ConvertToUserTimeZone is the zero value, so it is what QueryMetadata.TimeZonePreference
    /// sends when left unset.
    /// </summary>
    [DataContract(Name="TimeZonePreference", Namespace=AxContractNamespaces.Enums)]
    public enum TimeZonePreference : int {
        [EnumMember] ConvertToUserTimeZone = 0,
        [EnumMember] NoConversion = 1,
    }

    /// <summary>
    /// Union is zero, so an unset value means Union rather than UnionAll.
    /// </summary>
    [DataContract(Name="UnionType", Namespace=AxContractNamespaces.Enums)]
    public enum UnionType : int {
        [EnumMember] Union = 0,
        [EnumMember] UnionAll = 1,
    }

    /// <summary>
    /// Current is zero and is what QueryMetadata sends unless changed. The two validity dates are
    /// sent whatever this holds.
    /// </summary>
    [DataContract(Name="ValidTimeStateQueryType", Namespace=AxContractNamespaces.Enums)]
    public enum ValidTimeStateQueryType : int {
        [EnumMember] Current = 0,
        [EnumMember] AsOfDate = 1,
        [EnumMember] Range = 2,
    }

    /// <summary>AX base enum NoYes; rows carry it as 0/1 (compared as (int)NoYes.Yes by the integration model).</summary>
    [DataContract(Name="NoYes", Namespace=AxContractNamespaces.Application)]
    public enum NoYes : int {
        [EnumMember] No = 0,
        [EnumMember] Yes = 1,
    }

    /// <summary>
    /// The only enum here whose namespace is written inline rather than taken from
    /// AxContractNamespaces.
    /// </summary>
    [DataContract(Name="LeanKanbanJobType", Namespace="http://schemas.datacontract.org/2004/07/XppClasses")]
    public enum LeanKanbanJobType : int {
        [EnumMember] Process = 0,
        [EnumMember] Transfer = 1,
    }

    /// <summary>
    /// Shares the Application namespace with NoYes, ProjType and Types.
    /// </summary>
    [DataContract(Name="ProjFundingType", Namespace=AxContractNamespaces.Application)]
    public enum ProjFundingType : int {
        [EnumMember] Customer = 0,
        [EnumMember] Grant = 1,
        [EnumMember] Organization = 2,
    }

    /// <summary>
    /// The int values run 0 to 5 in declaration order. For example, a raw value of 3 cast to
    /// ProjType gives Cost.
    /// </summary>
    [DataContract(Name="ProjType", Namespace=AxContractNamespaces.Application)]
    public enum ProjType : int {
        [EnumMember] TimeMaterial = 0,
        [EnumMember] FixedPrice = 1,
        [EnumMember] Investment = 2,
        [EnumMember] Cost = 3,
        [EnumMember] Internal = 4,
        [EnumMember] Time = 5,
    }

    /// <summary>AX base enum Types (the X++ primitive types).</summary>
    [DataContract(Name="Types", Namespace=AxContractNamespaces.Application)]
    public enum Types : int {
        /// <summary>
        /// A raw type code of 12 casts to UtcDateTime. A number above 13 still casts without error
        /// but matches no named member.
        /// </summary>
        [EnumMember] AnyType = 0,
        [EnumMember] String = 1,
        [EnumMember] Integer = 2,
        [EnumMember] Real = 3,
        [EnumMember] Date = 4,
        [EnumMember] Enum = 5,
        [EnumMember] Container = 6,
        [EnumMember] Record = 7,
        [EnumMember] UserType = 8,
        [EnumMember] Class = 9,
        [EnumMember] Int64 = 10,
        [EnumMember] Guid = 11,
        [EnumMember] UtcDateTime = 12,
        [EnumMember] BLOB = 13,
    }

    #endregion
}
