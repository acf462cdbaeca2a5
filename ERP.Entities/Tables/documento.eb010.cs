using System;

namespace ERP.Entities
{
    // The column of documento that the electronic-billing clients write beside cufe (documento.wdC.cs) and
    // estadofe (010 InvoiceWsClient.UpdateStatusFE, OblelorIntegration DocumentLoader): the date the
    // fiscal authority validated the document.
    public partial class documento
    {
        public DateTime? fechavalidacionfe { get; set; }
    }
}
