/*
 * Bundles a test set submission: software and test set identifiers, a document type, and lists of
 * invoices and notes that the constructor creates empty. SoftwarePin, SoftwareId and TestSetId
 * carry Required with AllowEmptyStrings false. When DataAnnotations validation is run, it rejects
 * these fields if they are null, empty or whitespace.
 */
using Fennetix.EDocuments.Constants.DianUbl;
using System.ComponentModel.DataAnnotations;

namespace Fennetix.EDocuments.Entities.Client
{
    public class TestInvoiceSet
    {
        public int TechnologyProviderSoftwareId { get; set; }
        [Required(AllowEmptyStrings = false)]
        public string SoftwarePin { get; set; }
        [Required(AllowEmptyStrings = false)]
        public string SoftwareId { get; set; }
        [Required(AllowEmptyStrings = false)]
        public string TestSetId { get; set; }
        public List<Invoice> Invoices { get; set; }
        public List<Note> Notes { get; set; }
        public DocumentType DocumentType { get; set; }

        public TestInvoiceSet()
        {
            Invoices = new List<Invoice>();
            Notes = new List<Note>();
        }
    }
}
