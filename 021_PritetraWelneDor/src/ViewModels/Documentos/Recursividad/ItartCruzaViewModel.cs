/*
 * Holds one ExamDocItems_Result together with a list of ItartPedidoVentaResult entries that starts
 * empty and a flag, false at first, recording whether that list was filled.
 */
using ERP.Entities.Results;
using System.Collections.Generic;

namespace Pritetra.WelneDor.ViewModels.Documentos.Recursividad
{
    public class ItartCruzaViewModel
    {

        public ExamDocItems_Result ItemCruceResult { get; set; } = null!;
        public List<ERP.Entities.Results.Document.ItartPedidoVentaResult> ItartPedidoVentaResults { get; set; }
        public bool ItartPedidoVentaIsLoaded { get; set; } = false;
        public ItartCruzaViewModel(ExamDocItems_Result examDocItems_Result)
        {
            ItemCruceResult = examDocItems_Result;

            // Created empty so callers can add to it without checking for null.
            ItartPedidoVentaResults = new List<ERP.Entities.Results.Document.ItartPedidoVentaResult>();

        }

    }


}
