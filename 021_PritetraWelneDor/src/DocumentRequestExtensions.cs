using ERP.Core;
using ERP.DAL;
using ERP.DAL.Repositories;
using ERP.Entities;
using System;
using System.Linq;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Documents asked to be made from another one (DocRequestType), as the loyalty-programme
    /// billing asks the document repository for them (BillingRedemptionLoyaltyProgramManager.PreBillRedemptions).
    /// </summary>
    public static class DocumentRequestExtensions
    {
        /// <summary>
        /// preFacturasAnticipo: the pre-invoice of a sales order, of the company's pre-invoice
        /// document type (SalesCompanySettings.TipodocParaPreFacturarPedidos): a copy of the order
        /// (header and the lines with quantity, without payments, audit data, number or process
        /// state, dated today) that refers to the order (docrela1ID) and whose lines refer to the
        /// order lines they bill (itartrID). The new document is added to the repository, not saved;
        /// the caller calculates and saves it.
        /// </summary>
        public static documento CreateDocumentAndApply(this DocumentRepositoryEF repo, DocRequestType tipo, documento docSelecc)
        {
            if (docSelecc == null) throw new ArgumentNullException(nameof(docSelecc));
            switch (tipo)
            {
                case DocRequestType.preFacturasAnticipo:
                    var uow = UnitOfWorkEFFactory.Create(repo.DC);
                    string tipodocID = new SalesCompanySettings(uow).TipodocParaPreFacturarPedidos.Value;
                    if (string.IsNullOrEmpty(tipodocID))
                        throw new ArgumentNullException("preFacturarTipodocID", "No se estableció un tipo de documento para pre-facturas");
                    var tipodoc = repo.DC.tipodoc.Single(t => t.codigo == tipodocID);

                    var clon = DocumentCloneHelper.GetClonedDocument(docSelecc, uow, omitirDocsProceso: true, mantenerOriginalRef: true,
                        anularInfoProceso: true, omitirPagos: true, ignorarCantAnulada: true, limpiarLogFechasUsuariosEstadosYFlujo: true,
                        copiarFechas: false, borrarNumeroDoc: true);
                    var prefactura = clon.DocClonado;
                    prefactura.tipodoc = tipodoc;
                    prefactura.tipo = tipodoc.codigo;
                    prefactura.tipodocID = tipodoc.codigo;
                    foreach (var it in clon.ItartsClonados)
                    {
                        it.itartrID = it.originalID;
                        prefactura.itarts.Add(it);
                    }
                    repo.Add(prefactura);
                    return prefactura;
                default:
                    throw new NotSupportedException($"Tipo de solicitud de documento no soportado: {tipo}");
            }
        }
    }
}
