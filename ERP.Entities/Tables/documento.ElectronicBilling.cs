using System;

namespace ERP.Entities
{
    // Columns of documento that the electronic-billing clients write beside cufe (documento.Cufe.cs) and
    // estadofe: the date the fiscal authority validated the document (010 InvoiceWsClient.UpdateStatusFE,
    // OblelorIntegration DocumentLoader) and the id the Obvifen service gave the document when it took it
    // (010 ObvifenIntegration InvoiceTemp/NoteTemp.SendDocument; ObvifenBaseDocument asks its status by it).
    public partial class documento
    {
        public DateTime? fechavalidacionfe { get; set; }
        public Guid? ebdocumentid { get; set; }
    }
}
