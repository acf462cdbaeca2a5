/*
 * Data classes that describe an invoice payload and a note payload as JSON via Newtonsoft.Json.
 * Invoice and Note are the two roots, and every other class hangs beneath them through properties.
 * The classes hold values only: there are no methods, no shared state and no required order of
 * calls, so nothing here computes or checks any total. CustomerInformation and ItemInformation
 * appear under both roots, so a change to either alters both payloads.
 */
namespace ERP.EB.ObvifenIntegration
{
    /// <summary>
    /// Root of the invoice payload. Unlike the other classes, its properties carry no JsonProperty
    /// attribute, so their JSON names come from the library's naming for the property names.
    /// Reference-typed members default to null and, under default serializer settings, are written
    /// as JSON null rather than left out.
    /// </summary>
    public class Invoice
    {
        public CustomerInformation CustomerInformation { get; set; }
        public Invoicegeneralinformation InvoiceGeneralInformation { get; set; }
        /// <summary>
        /// Typed as object, so whatever runtime value is assigned gets written. On reading,
        /// Newtonsoft fills an object member with a boxed primitive for a JSON scalar, or a JObject
        /// or JArray for structured content, so readers must check the runtime type.
        /// </summary>
        public object InvoiceMandateInformation { get; set; }
        public Delivery Delivery { get; set; }
        public Additionaldocuments AdditionalDocuments { get; set; }
        public Additionalproperty AdditionalProperty { get; set; }
        public PaymentSummary PaymentSummary { get; set; }
        /// <summary>
        /// An unset (null) array is written as null, while an empty array is written as []; the two
        /// are not the same JSON.
        /// </summary>
        public ItemInformation[] ItemInformation { get; set; }
        public Invoicetaxtotal[] InvoiceTaxTotal { get; set; }
        /// <summary>
        /// A single allowance or charge for the whole invoice, where items and tax totals are
        /// arrays.
        /// </summary>
        public Invoiceallowancecharge InvoiceAllowanceCharge { get; set; }
        public Invoicetotal InvoiceTotal { get; set; }
    }

    /// <summary>
    /// Party data shared by Invoice and Note.
    /// </summary>
    public class CustomerInformation
    {
        [Newtonsoft.Json.JsonPropertyAttribute("IdentificationType")]
        public int IdentificationType { get; set; }

        /// <summary>
        /// Held as int, so the value must lie within -2147483648 to 2147483647. A JSON number such
        /// as 3000000000 cannot be stored here, and Newtonsoft raises an error when reading it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Identification")]
        public int Identification { get; set; }

        /// <summary>
        /// The JSON name is upper-case "DV" while the property is Dv; the attribute is what maps
        /// one to the other.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("DV")]
        public int Dv { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("RegistrationName")]
        public string RegistrationName { get; set; }

        /// <summary>
        /// The location fields typed as object stay null unless assigned, and they accept any value
        /// type, with no code or name validation here.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("CountryCode")]
        public object CountryCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CountryName")]
        public object CountryName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SubdivisionCode")]
        public object SubdivisionCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SubdivisionName")]
        public object SubdivisionName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CityCode")]
        public object CityCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CityName")]
        public object CityName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("AddressLine")]
        public string AddressLine { get; set; }

        /// <summary>
        /// Held as long because a ten-digit number such as 3001234567 exceeds the int maximum of
        /// 2147483647. It reads 0 when unset.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Telephone")]
        public long Telephone { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Email")]
        public string Email { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CustomerCode")]
        public object CustomerCode { get; set; }

        /// <summary>
        /// Value-type fields such as this one read 0 when absent from the JSON, so an absent value
        /// and an explicit 0 cannot be told apart.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("AdditionalAccountID")]
        public int AdditionalAccountID { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxLevelCodeListName")]
        public object TaxLevelCodeListName { get; set; }
    }

    /// <summary>
    /// General section of a note. It is the note counterpart of Invoicegeneralinformation, with a
    /// different set of fields.
    /// </summary>
    public class NoteGeneralInformation
    {
        [Newtonsoft.Json.JsonPropertyAttribute("NoteNumber")]
        public object NoteNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CUFE")]
        public object CUFE { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ReferenceID")]
        public object ReferenceID { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset value is written as DateTime.MinValue rather than
        /// omitted.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("IssueDate")]
        public System.DateTime IssueDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("DiscrepancyCode")]
        public int DiscrepancyCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Currency")]
        public object Currency { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Note")]
        public object Note { get; set; }
    }

    /// <summary>
    /// General section of an invoice. Its identifiers are strings, so they are written quoted and
    /// kept exactly as given.
    /// </summary>
    public class Invoicegeneralinformation
    {
        [Newtonsoft.Json.JsonPropertyAttribute("InvoiceAuthorizationNumber")]
        public string InvoiceAuthorizationNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PreinvoiceNumber")]
        public string PreinvoiceNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("InvoiceNumber")]
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Held as text, so the JSON carries it quoted, for example "30" rather than 30.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("DaysOff")]
        public string DaysOff { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Reads 0 when unset. Nothing here relates it to Currency.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ExchangeRate")]
        public double ExchangeRate { get; set; }

        /// <summary>
        /// A non-nullable DateTime, written as DateTime.MinValue when never set.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ExchangeRateDate")]
        public System.DateTime ExchangeRateDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SalesPerson")]
        public string SalesPerson { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Note")]
        public string Note { get; set; }
    }

    public class Delivery
    {
        [Newtonsoft.Json.JsonPropertyAttribute("AddressLine")]
        public string AddressLine { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CountryCode")]
        public string CountryCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CountryName")]
        public string CountryName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SubdivisionCode")]
        public object SubdivisionCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("SubdivisionName")]
        public object SubdivisionName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CityCode")]
        public object CityCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("CityName")]
        public object CityName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ContactPerson")]
        public object ContactPerson { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so it is always present in the output, as DateTime.MinValue
        /// when never assigned.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("DeliveryDate")]
        public System.DateTime DeliveryDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("DeliveryCompany")]
        public object DeliveryCompany { get; set; }
    }

    /// <summary>
    /// Holds one nested AdditionalDocument, not a list, so each invoice carries at most one.
    /// </summary>
    public class Additionaldocuments
    {
        [Newtonsoft.Json.JsonPropertyAttribute("OrderReference")]
        public object OrderReference { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("DespatchDocumentReference")]
        public object DespatchDocumentReference { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ReceiptDocumentReference")]
        public object ReceiptDocumentReference { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("AdditionalDocument")]
        public Additionaldocument AdditionalDocument { get; set; }
    }

    public class Additionaldocument
    {
        [Newtonsoft.Json.JsonPropertyAttribute("DocumentNumber")]
        public object DocumentNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("DocumentCode")]
        public object DocumentCode { get; set; }
    }

    /// <summary>
    /// PaymentType is numeric while PaymentMeans is text, so the two are written as a JSON number
    /// and a JSON string respectively.
    /// </summary>
    public class PaymentSummary
    {
        [Newtonsoft.Json.JsonPropertyAttribute("PaymentType")]
        public int PaymentType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PaymentMeans")]
        public string PaymentMeans { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PaymentNote")]
        public string PaymentNote { get; set; }
    }

    /// <summary>
    /// Document-level totals held as independent doubles. No member derives one total from another,
    /// so whoever fills them must keep them consistent, for example TaxInclusiveAmount against
    /// TaxExclusiveAmount plus the tax totals.
    /// </summary>
    public class Invoicetotal
    {
        [Newtonsoft.Json.JsonPropertyAttribute("LineExtensionAmount")]
        public double LineExtensionAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxExclusiveAmount")]
        public double TaxExclusiveAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxInclusiveAmount")]
        public double TaxInclusiveAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("AllowanceTotalAmount")]
        public double AllowanceTotalAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ChargeTotalAmount")]
        public double ChargeTotalAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PrePaidAmount")]
        public double PrePaidAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PayableAmount")]
        public double PayableAmount { get; set; }
    }

    /// <summary>
    /// A single name/value pair, both strings. Invoice and ItemInformation each hold one instance
    /// rather than a list.
    /// </summary>
    public class Additionalproperty
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// One invoice or note line, used by both roots.
    /// </summary>
    public class ItemInformation
    {
        /// <summary>
        /// Stored as a double, so Newtonsoft writes a whole value with a trailing fraction: a
        /// reference of 1001 appears as 1001.0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ItemReference")]
        public double ItemReference { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Name")]
        public object Name { get; set; }

        /// <summary>
        /// An int, so only whole quantities can be carried.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Quantity")]
        public int Quantity { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Price")]
        public double Price { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("LineAllowanceTotal")]
        public double LineAllowanceTotal { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("LineChargeTotal")]
        public double LineChargeTotal { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("LineTotalTaxes")]
        public double LineTotalTaxes { get; set; }

        /// <summary>
        /// Line amounts are stored as given. Nothing here computes LineTotal from Quantity and
        /// Price; for example, 3 × 10.5 is not filled in as 31.5 automatically.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("LineTotal")]
        public double LineTotal { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("LineExtensionAmount")]
        public double LineExtensionAmount { get; set; }

        /// <summary>
        /// Stored as a double, so a code of 94 is written as 94.0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("MeasureUnitCode")]
        public double MeasureUnitCode { get; set; }

        /// <summary>
        /// The JSON name keeps the capital "OF" exactly as spelled in the attribute.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("FreeOFChargeIndicator")]
        public bool FreeOFChargeIndicator { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("AdditionalReference")]
        public Additionalreference AdditionalReference { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("AdditionalProperty")]
        public Additionalproperty AdditionalProperty { get; set; }

        /// <summary>
        /// Per-line taxes. This uses TaxesInformation, whose Id is object, rather than the
        /// document-level tax classes.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("TaxesInformation")]
        public TaxesInformation[] TaxesInformation { get; set; }

        /// <summary>
        /// Uses Allowancecharge, which has no JsonProperty attributes, rather than
        /// Invoiceallowancecharge. The two classes have the same member names.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("AllowanceCharge")]
        public Allowancecharge AllowanceCharge { get; set; }
    }

    /// <summary>
    /// Same member names as Invoicetaxtotal, but here Id, Percent and BaseUnitMeasure are all
    /// doubles.
    /// </summary>
    public class NoteTaxTotal
    {
        /// <summary>
        /// A double, so an Id of 1 is written as 1.0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public double Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxEvidenceIndicator")]
        public bool TaxEvidenceIndicator { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxableAmount")]
        public double TaxableAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxAmount")]
        public double TaxAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Percent")]
        public double Percent { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("BaseUnitMeasure")]
        public double BaseUnitMeasure { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PerUnitAmount")]
        public double PerUnitAmount { get; set; }
    }

    /// <summary>
    /// Holds a subset of Invoicetotal's members: there are no allowance, charge or prepaid totals
    /// for notes.
    /// </summary>
    public class NoteTotal
    {
        [Newtonsoft.Json.JsonPropertyAttribute("LineExtensionAmount")]
        public double LineExtensionAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxExclusiveAmount")]
        public double TaxExclusiveAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxInclusiveAmount")]
        public double TaxInclusiveAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PayableAmount")]
        public double PayableAmount { get; set; }
    }

    /// <summary>
    /// Both members are doubles, so whole values are written with a trailing .0.
    /// </summary>
    public class Additionalreference
    {
        [Newtonsoft.Json.JsonPropertyAttribute("ReferenceCode")]
        public double ReferenceCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ReferenceNumber")]
        public double ReferenceNumber { get; set; }
    }

    /// <summary>
    /// Id is object here, so it can carry a string or a number as assigned. Percent is a double,
    /// unlike the float in Invoicetaxtotal.
    /// </summary>
    public class TaxesInformation
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public object Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxEvidenceIndicator")]
        public bool TaxEvidenceIndicator { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxableAmount")]
        public double TaxableAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxAmount")]
        public double TaxAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Percent")]
        public double Percent { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("BaseUnitMeasure")]
        public double BaseUnitMeasure { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PerUnitAmount")]
        public double PerUnitAmount { get; set; }
    }

    /// <summary>
    /// Carries no JsonProperty attributes, so its JSON names follow the library's naming for the
    /// property names.
    /// </summary>
    public class Allowancecharge
    {
        public int Id { get; set; }
        public bool ChargeIndicator { get; set; }
        /// <summary>
        /// Stored as a double, unlike the text reasons used in other fields, so a reason value of 1
        /// is written as 1.0.
        /// </summary>
        public double AllowanceChargeReason { get; set; }
        public double MultiplierFactorNumeric { get; set; }
        public double Amount { get; set; }
        public double BaseAmount { get; set; }
    }

    /// <summary>
    /// Document-level tax total for an invoice. The invoice holds an array of these, one element
    /// for each tax entry the caller adds.
    /// </summary>
    public class Invoicetaxtotal
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public object Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxEvidenceIndicator")]
        public bool TaxEvidenceIndicator { get; set; }

        /// <summary>
        /// The amounts in this type are double, as the line and document totals are, so the cents
        /// of large amounts (1234567.89) survive serialization.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("TaxableAmount")]
        public double TaxableAmount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("TaxAmount")]
        public double TaxAmount { get; set; }

        /// <summary>
        /// A float, which keeps about seven significant digits against roughly fifteen for the
        /// doubles elsewhere, so percentages with more digits are rounded when stored.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Percent")]
        public float Percent { get; set; }

        /// <summary>
        /// Typed as object here, whereas the other tax classes use double for this member.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("BaseUnitMeasure")]
        public object BaseUnitMeasure { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("PerUnitAmount")]
        public double PerUnitAmount { get; set; }
    }

    /// <summary>
    /// The attributed, document-level counterpart of Allowancecharge, with the same members.
    /// </summary>
    public class Invoiceallowancecharge
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ChargeIndicator")]
        public bool ChargeIndicator { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("AllowanceChargeReason")]
        public double AllowanceChargeReason { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("MultiplierFactorNumeric")]
        public double MultiplierFactorNumeric { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("Amount")]
        public double Amount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("BaseAmount")]
        public double BaseAmount { get; set; }
    }

    /// <summary>
    /// Root of the note payload. It reuses CustomerInformation and ItemInformation from the invoice
    /// model, but has its own general, tax and total classes.
    /// </summary>
    public class Note
    {
        [Newtonsoft.Json.JsonPropertyAttribute("CustomerInformation")]
        public CustomerInformation CustomerInformation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("NoteGeneralInformation")]
        public NoteGeneralInformation NoteGeneralInformation { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ItemInformation")]
        public ItemInformation[] ItemInformation { get; set; }

        /// <summary>
        /// Tax totals for notes use NoteTaxTotal, whereas invoices use Invoicetaxtotal; both hold
        /// double amounts.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("NoteTaxTotal")]
        public NoteTaxTotal[] NoteTaxTotal { get; set; }

        /// <summary>
        /// A single totals object, which is null unless assigned.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("NoteTotal")]
        public NoteTotal NoteTotal { get; set; }
    }
}
