/*
 * Processes inventory transfer documents in a fixed, awaited order. It validates stock and saves,
 * then prepares the document for posting. For transfer requests only, it reverts or performs item
 * picking. Finally it releases related reservations, saves with inventory and accounting, costs
 * the document and completes the operation.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Entities;
using ERP.DAL.Repositories;
using System.IO;
using System.Xml.Serialization;
using ERP.Core.WMS;
using ERP.Core.WMS.DataModelBarCode;
using Fennetix.Common.Core.Extensions;
using ERP.Entities.Results.Document;
using System.Threading.Tasks;
using ERP.Core.DatosExtra;
using System;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Se encarga de procesar el documento de Traslado Entre Bodegas
    /// </summary>
    public class ProcessTransferWarehouse: BaseProcessInventory
    {
        public ProcessTransferWarehouse(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, QueueDocument docQueue, ERP.Entities.proceso procesoDocumento, ConfiguracionProcesoDocumentoBase configuracionProceso, Action<string> notifyProgress = null)
            : base(UoW, delegateCreateUoW, docQueue, procesoDocumento, configuracionProceso, notifyProgress)
        {
        }

        public override async Task Process()
        {

            tipodoc TipDoc = this.DocQueue.TipoDoc;
            #region Validar Existencias

            await ValidarExistenciasYGuardarCambios();
            PrepararDocumentoParaContabilizarYInventariar();

            #region Soló si es Solicitud de Traslado procesar o liberar pendientes
            // Only transfer requests manage picking; plain transfers go straight to releasing
            // related documents.
            if (TipDoc.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo)
            {
                // The inventory note and the picking helper are both disposed when these blocks
                // end; the picking date comes from FechaUltimoDia applied to the context clock.
                using (var invDoc = new InventoryNoteDocumentFactory().Create(DocQueue.documento, UOW, DelegateCreateUoW))
                {
                    using (var cdpicking = new InventoryTransferPickingFactory().Create(UOW, invDoc, OC.GetDateTimeWithElapsedTime(-1).FechaUltimoDia(), ProcesoDocumento.usuario))
                    {
                        // Picking is reverted when the document is voided while picking is started
                        // or confirmed, or when the configuration asks to release reservations;
                        // otherwise new picking runs only for documents whose picking has started.
                        if ((DocQueue.documento.anulado && (DocQueue.documento.estadofludoc == EstadosFludoc.SeparacionIniciada.Codigo
                            || DocQueue.documento.estadofludoc == EstadosFludoc.SeparacionConfirmada.Codigo))
                            || this.ConfiguracionProceso.LiberarSeparado)
                        {
                            cdpicking.RevertirConItartSeparados(null);
                        }

                        else 
                        {
                            if (DocQueue.documento.estadofludoc == EstadosFludoc.SeparacionIniciada.Codigo)
                                cdpicking.ValidarExistenciaYSepararV2();
                        }
                    }
                }
            } 
            #endregion
            #endregion
            LiberarSeparadoDocRelaConfiguracionProceso();
            await SaveChangesRegistrarInventarioYContabilizar();

            await CostearDocumento();
            await CompleteOperation();
        }
    }
}
