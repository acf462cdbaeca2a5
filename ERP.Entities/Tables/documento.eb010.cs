using System;

namespace ERP.Entities
{
    // Columns of documento that the electronic-billing clients write (010 InvoiceWsClient.UpdateStatusFE,
    // OblelorIntegration DocumentLoader) and 021 IntegracionWMS clears: the code the e-invoicing service
    // returns for the document (CUFE) and the date the fiscal authority validated it.
    public partial class documento
    {
        public string cufe { get; set; }
        public DateTime? fechavalidacionfe { get; set; }
    }
}
