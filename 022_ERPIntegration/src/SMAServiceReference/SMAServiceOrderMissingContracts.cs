// Written for the Dynamics AX 2012 service-order document service reference (SMAServiceOrderQServiceClient and
// AxdEntity_SMAServiceOrderLine in this folder): the service contract, the message contracts, the call context,
// the entity keys and the Axd document types that the generated files and AXIntegrationModel name and that were
// not shipped with them. XmlSerializer format, with the AIF document namespaces the neighbouring types use.
#pragma warning disable 1591

namespace ERP.Integration.SMAServiceReference {
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer matches elements by name and namespace, so these URIs must equal the service
    /// schemas exactly. An element in a wrong namespace is skipped while reading, and its property
    /// stays null without any error.
    /// </summary>
    internal static class AxdNamespaces {
        /// <summary>
        /// Namespace of the SMASvOrderQ document and every entity and entity-key type in it.
        /// </summary>
        public const string Document = "http://schemas.microsoft.com/dynamics/2008/01/documents/SMASvOrderQ";
        /// <summary>
        /// Namespace of the ledger and dimension types and of all Axd enums except
        /// AxdEnum_AxdEntityAction, which uses the document namespace.
        /// </summary>
        public const string SharedTypes = "http://schemas.microsoft.com/dynamics/2008/01/sharedtypes";
        public const string EntityKeyList = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKeyList";
        public const string EntityKey = "http://schemas.microsoft.com/dynamics/2006/02/documents/EntityKey";
        public const string QueryCriteria = "http://schemas.microsoft.com/dynamics/2006/02/documents/QueryCriteria";
        public const string DataContracts = "http://schemas.microsoft.com/dynamics/2010/01/datacontracts";
        public const string Fault = "http://schemas.microsoft.com/dynamics/2008/01/documents/Fault";
        /// <summary>
        /// Contract namespace for the service. The Action and ReplyAction URIs below are spelled
        /// out in full and are not built from this value.
        /// </summary>
        public const string Service = "http://tempuri.org";
    }

    #region Service contract

    /// <summary>AIF document service for service orders: create, read, update, delete and find SMASvOrderQ documents.</summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace=AxdNamespaces.Service, ConfigurationName="SMAServiceReference.SMAServiceOrderQService")]
    [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
    public interface SMAServiceOrderQService {
        /// <summary>
        /// Each operation appears twice, once synchronous and once Task-returning. WCF pairs the
        /// two by name, and both must carry the same Action and ReplyAction, which route the
        /// request and match its reply. A failed call arrives as a FaultException&lt;AifFault&gt;,
        /// whose Detail is read by XmlSerializer because SupportFaults is set.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/create", ReplyAction="http://tempuri.org/SMAServiceOrderQService/createResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SMAServiceOrderQService/createAifFaultFault", Name="AifFault", Namespace=AxdNamespaces.Fault)]
        SMAServiceOrderQServiceCreateResponse create(SMAServiceOrderQServiceCreateRequest request);

        /// <summary>
        /// Awaiting it yields the same response type as the synchronous create.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/create", ReplyAction="http://tempuri.org/SMAServiceOrderQService/createResponse")]
        System.Threading.Tasks.Task<SMAServiceOrderQServiceCreateResponse> createAsync(SMAServiceOrderQServiceCreateRequest request);

        /// <summary>
        /// Takes entity keys and returns the document holding those records.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/read", ReplyAction="http://tempuri.org/SMAServiceOrderQService/readResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SMAServiceOrderQService/readAifFaultFault", Name="AifFault", Namespace=AxdNamespaces.Fault)]
        SMAServiceOrderQServiceReadResponse read(SMAServiceOrderQServiceReadRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/read", ReplyAction="http://tempuri.org/SMAServiceOrderQService/readResponse")]
        System.Threading.Tasks.Task<SMAServiceOrderQServiceReadResponse> readAsync(SMAServiceOrderQServiceReadRequest request);

        /// <summary>
        /// Sends only keys. Its response type has no body members, so the caller sees only a reply
        /// or a fault.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/delete", ReplyAction="http://tempuri.org/SMAServiceOrderQService/deleteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SMAServiceOrderQService/deleteAifFaultFault", Name="AifFault", Namespace=AxdNamespaces.Fault)]
        SMAServiceOrderQServiceDeleteResponse delete(SMAServiceOrderQServiceDeleteRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/delete", ReplyAction="http://tempuri.org/SMAServiceOrderQService/deleteResponse")]
        System.Threading.Tasks.Task<SMAServiceOrderQServiceDeleteResponse> deleteAsync(SMAServiceOrderQServiceDeleteRequest request);

        /// <summary>
        /// The entity keys name the records to change, and the document carries the new values with
        /// their action attributes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/update", ReplyAction="http://tempuri.org/SMAServiceOrderQService/updateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SMAServiceOrderQService/updateAifFaultFault", Name="AifFault", Namespace=AxdNamespaces.Fault)]
        SMAServiceOrderQServiceUpdateResponse update(SMAServiceOrderQServiceUpdateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/update", ReplyAction="http://tempuri.org/SMAServiceOrderQService/updateResponse")]
        System.Threading.Tasks.Task<SMAServiceOrderQServiceUpdateResponse> updateAsync(SMAServiceOrderQServiceUpdateRequest request);

        /// <summary>
        /// Selects records by criteria rather than by keys.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/find", ReplyAction="http://tempuri.org/SMAServiceOrderQService/findResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(AifFault), Action="http://tempuri.org/SMAServiceOrderQService/findAifFaultFault", Name="AifFault", Namespace=AxdNamespaces.Fault)]
        SMAServiceOrderQServiceFindResponse find(SMAServiceOrderQServiceFindRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SMAServiceOrderQService/find", ReplyAction="http://tempuri.org/SMAServiceOrderQService/findResponse")]
        System.Threading.Tasks.Task<SMAServiceOrderQServiceFindResponse> findAsync(SMAServiceOrderQServiceFindRequest request);
    }

    #endregion

    #region Message contracts

    /// <summary>
    /// Wrapped request: CallContext travels in the SOAP header and the document in a body wrapper
    /// named after this class.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceCreateRequest", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceCreateRequest {
        /// <summary>
        /// MessageHeader writes CallContext into the SOAP header under the data contracts
        /// namespace, outside the body wrapper.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace=AxdNamespaces.DataContracts)]
        public CallContext CallContext;

        /// <summary>
        /// The single body member, written as SMASvOrderQ in the document namespace.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.Document, Order=0)]
        public AxdSMASvOrderQ SMASvOrderQ;
    }

    /// <summary>
    /// Reply of create: the keys of the records it created, inside an EntityKeyList element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceCreateResponse", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceCreateResponse {
        /// <summary>
        /// The array element is named EntityKeyList in its namespace, and each item is an EntityKey
        /// element in the EntityKey namespace. Because IsNullable is false, a null item is left out
        /// instead of being written as nil.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.EntityKeyList, Order=0)]
        [XmlArrayItemAttribute(Namespace=AxdNamespaces.EntityKey, IsNullable=false)]
        public EntityKey[] EntityKeyList;
    }

    /// <summary>
    /// Header context plus the keys of the records to read.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceReadRequest", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceReadRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace=AxdNamespaces.DataContracts)]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.EntityKeyList, Order=0)]
        [XmlArrayItemAttribute(Namespace=AxdNamespaces.EntityKey, IsNullable=false)]
        public EntityKey[] EntityKeyList;
    }

    /// <summary>
    /// The document alone, with no key list.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceReadResponse", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceReadResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.Document, Order=0)]
        public AxdSMASvOrderQ SMASvOrderQ;
    }

    /// <summary>
    /// Same shape as the read request; only the wrapper name differs.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceDeleteRequest", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceDeleteRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace=AxdNamespaces.DataContracts)]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.EntityKeyList, Order=0)]
        [XmlArrayItemAttribute(Namespace=AxdNamespaces.EntityKey, IsNullable=false)]
        public EntityKey[] EntityKeyList;
    }

    /// <summary>
    /// No body members, so the reply is an empty wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceDeleteResponse", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceDeleteResponse {
    }

    /// <summary>
    /// Header context, then the key list and the document, in that order.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceUpdateRequest", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceUpdateRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace=AxdNamespaces.DataContracts)]
        public CallContext CallContext;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.EntityKeyList, Order=0)]
        [XmlArrayItemAttribute(Namespace=AxdNamespaces.EntityKey, IsNullable=false)]
        public EntityKey[] EntityKeyList;

        /// <summary>
        /// Order 1 puts the document after the key list. Swapping the two Orders would change the
        /// element sequence on the wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.Document, Order=1)]
        public AxdSMASvOrderQ SMASvOrderQ;
    }

    /// <summary>
    /// Empty, like the delete reply.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceUpdateResponse", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceUpdateResponse {
    }

    /// <summary>
    /// Header context and one criteria element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SMAServiceOrderQServiceFindRequest", WrapperNamespace=AxdNamespaces.Service, IsWrapped=true)]
    public class SMAServiceOrderQServiceFindRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace=AxdNamespaces.DataContracts)]
        public CallContext CallContext;

        /// <summary>
        /// Written as QueryCriteria in the QueryCriteria namespace.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace=AxdNamespaces.QueryCriteria, Order=0)]
        public QueryCriteria QueryCriteria;
    }

    #endregion

    #region Call context, keys, criteria, fault

    /// <summary>AIF call context header: the company (data area) and language the call runs in.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.DataContracts)]
    public class CallContext {
        /// <summary>
        /// IsNullable writes a null string as an element marked xsi:nil instead of leaving it out,
        /// so all five elements are always present. XmlSerializer demands an Order on every element
        /// member once any member has one, so a new member here needs Order 5.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string Company { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string Language { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=2)] public string LogonAsUser { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=3)] public string MessageId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=4)] public string PartitionKey { get; set; }
    }

    /// <summary>Key of one AX record: its key fields and values.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.EntityKey)]
    public class EntityKey {
        /// <summary>
        /// Wraps the key fields in a KeyData element with one KeyField item each. Null items are
        /// skipped.
        /// </summary>
        [XmlArrayAttribute(Order=0)]
        [XmlArrayItemAttribute(IsNullable=false)]
        public KeyField[] KeyData { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.EntityKey)]
    public class KeyField {
        /// <summary>
        /// Field and Value are not nullable, so a null in either one is simply omitted.
        /// </summary>
        [XmlElementAttribute(Order=0)] public string Field { get; set; }
        /// <summary>
        /// Held as a string whatever the key field's type, so numbers and dates are sent as their
        /// text.
        /// </summary>
        [XmlElementAttribute(Order=1)] public string Value { get; set; }
    }

    /// <summary>Comparison of a criteria element of a find call.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.QueryCriteria)]
    public enum Operator {
        /// <summary>
        /// There are no XmlEnum attributes, so each member goes out as its own name. For example,
        /// Operator.GreaterOrEqual is written as GreaterOrEqual.
        /// </summary>
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Range,
    }

    /// <summary>Fault detail that AIF returns with a failed call.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.Fault)]
    public class AifFault {
        /// <summary>
        /// Every member except XppExceptionType is nullable and is written as nil when null.
        /// XppExceptionType is an int and always carries a number.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string CustomDetailXml { get; set; }
        /// <summary>
        /// A FaultMessageListArray wrapper holding FaultMessageList items. The message texts sit
        /// one level deeper, inside each item's FaultMessageArray.
        /// </summary>
        [XmlArrayAttribute(IsNullable=true, Order=1)] public FaultMessageList[] FaultMessageListArray { get; set; }
        /// <summary>
        /// Infolog messages are a flat list beside the nested fault lists.
        /// </summary>
        [XmlArrayAttribute(IsNullable=true, Order=2)] public InfologMessage[] InfologMessageList { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=3)] public string StackTrace { get; set; }
        [XmlElementAttribute(Order=4)] public int XppExceptionType { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.Fault)]
    public class FaultMessageList {
        /// <summary>
        /// Every locating member of a list is nullable, so an absent one is sent as nil rather than
        /// dropped.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string Document { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string DocumentOperation { get; set; }
        /// <summary>
        /// The innermost array: each FaultMessage carries a Code and a Message.
        /// </summary>
        [XmlArrayAttribute(IsNullable=true, Order=2)] public FaultMessage[] FaultMessageArray { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=3)] public string Field { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=4)] public string Service { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=5)] public string ServiceOperation { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=6)] public string ServiceOperationParameter { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=7)] public string XPath { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.Fault)]
    public class FaultMessage {
        [XmlElementAttribute(IsNullable=true, Order=0)] public string Code { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string Message { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.Fault)]
    public class InfologMessage {
        /// <summary>
        /// InfologMessageType has no IsNullable, so a null type is omitted, while a null Message is
        /// written as nil.
        /// </summary>
        [XmlElementAttribute(Order=0)] public string InfologMessageType { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string Message { get; set; }
    }

    #endregion

    #region Document SMASvOrderQ

    /// <summary>The service-order document: its header records (with their lines).</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public class AxdSMASvOrderQ {
        /// <summary>
        /// Nullable, so a missing sender is written as nil.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string SenderId { get; set; }
        /// <summary>
        /// XmlElement on an array writes one SMAServiceOrderTable element per header with no
        /// wrapper around them. A document with two headers has two sibling elements, and a null
        /// array writes none.
        /// </summary>
        [XmlElementAttribute("SMAServiceOrderTable", Order=1)] public AxdEntity_SMAServiceOrderTable[] SMAServiceOrderTable { get; set; }
        /// <summary>
        /// Starts as "entity", so every document carries that class attribute unless code
        /// overwrites it. The @ prefix lets the C# keyword class serve as the member name.
        /// </summary>
        [XmlAttributeAttribute("class")] public string @class { get; set; } = "entity";
    }

    /// <summary>Service-order header; RecVersion and _DocumentHash name the version an update applies to.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public class AxdEntity_SMAServiceOrderTable {
        /// <summary>
        /// Element 0, ahead of RecId. It is not nullable, so a null hash is omitted.
        /// </summary>
        [XmlElementAttribute(Order=0)] public string _DocumentHash { get; set; }
        /// <summary>
        /// XmlSerializer links RecId to RecIdSpecified through the Specified suffix. RecId is
        /// written only when the flag is true, so RecId 5 with the flag false sends no RecId at
        /// all. When reading, the flag is set if the element was present.
        /// </summary>
        [XmlElementAttribute(Order=1)] public long RecId { get; set; }
        [XmlIgnoreAttribute] public bool RecIdSpecified { get; set; }
        /// <summary>
        /// Same pattern: RecVersion 0 is sent only when RecVersionSpecified is true, and otherwise
        /// the element is left out.
        /// </summary>
        [XmlElementAttribute(Order=2)] public int RecVersion { get; set; }
        [XmlIgnoreAttribute] public bool RecVersionSpecified { get; set; }
        /// <summary>
        /// Not nullable, so a null ServiceOrderId is omitted rather than sent as nil.
        /// </summary>
        [XmlElementAttribute(Order=3)] public string ServiceOrderId { get; set; }
        /// <summary>
        /// Repair lines and service-order lines nest directly in the header as repeated elements,
        /// with repair lines first by Order.
        /// </summary>
        [XmlElementAttribute("SMARepairLine", Order=4)] public AxdEntity_SMARepairLine[] SMARepairLine { get; set; }
        [XmlElementAttribute("SMAServiceOrderLine", Order=5)] public AxdEntity_SMAServiceOrderLine[] SMAServiceOrderLine { get; set; }
        [XmlAttributeAttribute("class")] public string @class { get; set; } = "entity";
        /// <summary>
        /// A new entity's action is create, the enum's first member, but it is written only when
        /// actionSpecified is true. For example, action delete with the flag false sends no action
        /// attribute.
        /// </summary>
        [XmlAttributeAttribute] public AxdEnum_AxdEntityAction action { get; set; }
        [XmlIgnoreAttribute] public bool actionSpecified { get; set; }
    }

    /// <summary>Repair line of a service order: diagnosis, symptom, condition, resolution and repair stage.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public class AxdEntity_SMARepairLine {
        /// <summary>
        /// RecId comes first and is sent only with RecIdSpecified. It is followed by twelve
        /// nullable strings in a fixed Order sequence.
        /// </summary>
        [XmlElementAttribute(Order=0)] public long RecId { get; set; }
        [XmlIgnoreAttribute] public bool RecIdSpecified { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string ConditionId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=2)] public string Description { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=3)] public string DiagnosisAreaId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=4)] public string DiagnosisCodeId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=5)] public string RepairStageId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=6)] public string ResolutionId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=7)] public string ServiceObjectId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=8)] public string ServiceObjectRelationId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=9)] public string ServiceOrderId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=10)] public string SymptomAreaId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=11)] public string SymptomCodeId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=12)] public string Worker { get; set; }
        [XmlAttributeAttribute("class")] public string @class { get; set; } = "entity";
        /// <summary>
        /// Same action and actionSpecified pattern as the header.
        /// </summary>
        [XmlAttributeAttribute] public AxdEnum_AxdEntityAction action { get; set; }
        [XmlIgnoreAttribute] public bool actionSpecified { get; set; }
    }

    /// <summary>Inventory dimensions of a line.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public class AxdEntity_InventDim {
        /// <summary>
        /// The lower-case configId, wMSLocationId and wMSPalletId are the element names exactly as
        /// written. Renaming those properties renames the elements.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string configId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string InventBatchId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=2)] public string InventColorId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=3)] public string InventDimId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=4)] public string InventLocationId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=5)] public string InventSerialId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=6)] public string InventSiteId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=7)] public string InventSizeId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=8)] public string InventStyleId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=9)] public string wMSLocationId { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=10)] public string wMSPalletId { get; set; }
        [XmlAttributeAttribute("class")] public string @class { get; set; } = "entity";
        [XmlAttributeAttribute] public AxdEnum_AxdEntityAction action { get; set; }
        /// <summary>
        /// Carries the same class and action attributes as the other entities.
        /// </summary>
        [XmlIgnoreAttribute] public bool actionSpecified { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public class AxdEntityKey_CustomsTariffCodeTable_IN {
        /// <summary>
        /// Both parts of the key are nullable and are sent as nil when null.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string TariffCode { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string TariffType { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public class AxdEntityKey_LogisticsPostalAddress {
        /// <summary>
        /// Both members are value types and are always written. If unset, Location goes out as 0
        /// and ValidFrom as DateTime.MinValue.
        /// </summary>
        [XmlElementAttribute(Order=0)] public long Location { get; set; }
        [XmlElementAttribute(Order=1)] public System.DateTime ValidFrom { get; set; }
    }

    /// <summary>Ledger account with its dimension values (AIF shared type).</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public class AxdType_LedgerAccount {
        /// <summary>
        /// DisplayValue and MainAccount are written as nil when null. Values follows in its own
        /// wrapper element.
        /// </summary>
        [XmlElementAttribute(IsNullable=true, Order=0)] public string DisplayValue { get; set; }
        [XmlElementAttribute(IsNullable=true, Order=1)] public string MainAccount { get; set; }
        /// <summary>
        /// A Values wrapper around AxdType_DimensionAttributeValue items. A null array leaves the
        /// wrapper out entirely.
        /// </summary>
        [XmlArrayAttribute(Order=2)] public AxdType_DimensionAttributeValue[] Values { get; set; }
    }

    /// <summary>Default financial dimensions (AIF shared type).</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public class AxdType_DimensionAttributeValueSet {
        /// <summary>
        /// Uses the same Values wrapper as AxdType_LedgerAccount, without a main account.
        /// </summary>
        [XmlArrayAttribute(Order=0)] public AxdType_DimensionAttributeValue[] Values { get; set; }
    }

    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public class AxdType_DimensionAttributeValue {
        /// <summary>
        /// Name and Value are not nullable, so a null in either is omitted.
        /// </summary>
        [XmlElementAttribute(Order=0)] public string Name { get; set; }
        [XmlElementAttribute(Order=1)] public string Value { get; set; }
    }

    #endregion

    #region Axd enums (serialized by name)

    /// <summary>
    /// Serialized by member name, so the lower-case names are the attribute text sent. For example,
    /// update goes out as action="update".
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.Document)]
    public enum AxdEnum_AxdEntityAction { create, update, replace, delete, cancel }

    /// <summary>Line transaction type; order as in AX (Hour=1 ... Fee=4 there), so local type 1..4 minus one maps here.</summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_SMATransactionType { Hour, Expense, Item, Fee }

    /// <summary>
    /// InProcess is the zero value that a new property holds.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_SMAServiceOrderStatus { InProcess, Posted, Canceled }

    /// <summary>
    /// None is the zero value.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_SMAServiceOrderOrigin { None, Agreement, Manual }

    /// <summary>
    /// Written as the text No or Yes, like AxdEnum_NoYes below.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdExtType_SMASignOff { No, Yes }

    /// <summary>
    /// Sent as the words No and Yes, not as 0 and 1.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_NoYes { No, Yes }

    /// <summary>
    /// Ledger is the zero value, so an unset account type means Ledger.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_LedgerJournalACType { Ledger, Cust, Vend, Project, FixedAssets, Bank }

    /// <summary>
    /// No is the zero value.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_DirectSettlement_IN { No, Yes }

    /// <summary>
    /// None is the zero value; the other members are sent by name.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_ExciseRecordType_IN { None, RG23A, RG23C, RG23D, PLA }

    /// <summary>
    /// None is the zero value.
    /// </summary>
    [XmlTypeAttribute(Namespace=AxdNamespaces.SharedTypes)]
    public enum AxdEnum_ExciseType_IN { None, Manufacturer, Trader }

    #endregion
}
