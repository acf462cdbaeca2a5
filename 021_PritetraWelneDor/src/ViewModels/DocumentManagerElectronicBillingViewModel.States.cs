using ERP.Constants;

namespace Pritetra.WelneDor.ViewModels
{
    // Read by FinalStates and LoadAllDocumentsResults in DocumentManagerElectronicBillingViewModel.cs.
    public partial class DocumentManagerElectronicBillingViewModel
    {
        /// <summary>
        /// States a document is in before the provider has answered (loaded, or sent and in process): they carry
        /// no status date, so a filter made only of them clears the status-date range.
        /// </summary>
        public static readonly EstadoDocumentoFE[] InitialStates = { EstadoDocumentoFE.Cargado_Exitoso, EstadoDocumentoFE.EnProceso };

        /// <summary>States the provider leaves a document in for good (accepted, accepted after its term), as InvoiceService reads them.</summary>
        public static readonly EstadoDocumentoFE[] FinalesStatesDoc = { EstadoDocumentoFE.AceptadoPD, EstadoDocumentoFE.VENCIDOPD };
    }
}
