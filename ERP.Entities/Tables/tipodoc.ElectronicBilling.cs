using System;

namespace ERP.Entities
{
    // The electronic-invoicing data of a document type that the electronic-billing result carries beside
    // the resolution (resoldian, prefijoresol, resoldesde/resolhasta, fechresol, and its technical key
    // resolclaveelectro in tipodoc.ResolutionKey.cs): the end of the resolution's validity, and whether the type
    // issues contingency or export invoices (010 DocumentLoader, InvoiceTransform, through
    // DocumentElectronicBillingResult FechaResolHasta, TipodocContingenciaFE, TipodocExportacion).
    public partial class tipodoc
    {
        public DateTime? fechresolhasta { get; set; }
        public bool contingenciafe { get; set; }
        public bool exportacion { get; set; }
    }
}
