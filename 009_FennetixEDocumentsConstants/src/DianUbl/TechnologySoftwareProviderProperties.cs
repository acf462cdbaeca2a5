/*
 * Holds setting key names for software providers. nameof makes each value equal to its own
 * identifier, so renaming a constant also changes its stored text. Invoice, payroll and
 * equivalent-document products each get the same four keys: software id, PIN, test set id and
 * status. NotEnabled, Rejected and Enabled are plain value strings rather than keys, and they
 * likewise equal their names.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class TechnologySoftwareProviderProperties
{
    public const string InvoiceSoftwareId = nameof(InvoiceSoftwareId);
    public const string InvoiceSoftwarePin = nameof(InvoiceSoftwarePin);
    public const string InvoiceTestSetId = nameof(InvoiceTestSetId);
    public const string InvoiceSoftwareStatus = nameof(InvoiceSoftwareStatus);
    public const string PayrollSoftwareId = nameof(PayrollSoftwareId);
    public const string PayrollSoftwarePin = nameof(PayrollSoftwarePin);
    public const string PayrollTestSetId = nameof(PayrollTestSetId);
    public const string PayrollSoftwareStatus = nameof(PayrollSoftwareStatus);
    public const string EquivalentDocumentSoftwareId = nameof(EquivalentDocumentSoftwareId);
    public const string EquivalentDocumentSoftwarePin = nameof(EquivalentDocumentSoftwarePin);
    public const string EquivalentDocumentTestSetId = nameof(EquivalentDocumentTestSetId);
    public const string EquivalentDocumentSoftwareStatus = nameof(EquivalentDocumentSoftwareStatus);
    public const string NotEnabled = nameof(NotEnabled);
    public const string Rejected = nameof(Rejected);
    public const string Enabled = nameof(Enabled);
}
