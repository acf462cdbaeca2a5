/*
 * Pulls redemption orders from the Pellarel web service through the integration model and passes
 * them to an import under document type "PEF1", then marks the sync state Completed, or Failed on
 * any exception. A second entry point turns PedidoVenta objects into documento entities with their
 * item and payment lines. It skips orders whose external number already exists for that type and
 * saves in batches of 200.
 */
using Fennetix.Common.Serialization;
using Fennetix.Common.Synchronization;
using ERP.Constants;
using ERP.Core;
using ERP.Entities;
using ERP.Entities.Integration;
using ERP.Integration.Core;
using ERP.Integration.EntitiesTrack;
using ERP.Integration.Pellarel;
using ERP.Integration.PellarelSync;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks; 
using EstadoDocumento = ERP.Constants.EstadoDocumento; // ERP.Entities.Integration also holds an EstadoDocumento (a data class); these states are ERP.Constants ones
using documento = ERP.Entities.documento; // ERP.Entities.Integration also holds a documento (a DTO); this code works on the table entity

namespace ERP.Integration.PellarelSync
{
    public class documento_synchronizer : Synchronizer<documento, documentoTrack>
    {
        /// <summary>
        /// Passed as the second argument of GetPedidosRedencionPellarelDesdeServicioWeb in
        /// SynchronizeAsync; the constructor defaults it to true.
        /// </summary>
        public bool LeerServicioPellarel { get; set; }

        public documento_synchronizer(bool leerServicioPellarel = true)
        {
            LeerServicioPellarel = leerServicioPellarel;
        }
        protected override void SetupFieldsDontUpdate()
        {
            // id is excluded from both inserts and updates, while tipo and numero are excluded
            // only from updates, so an existing document keeps its type and number.
            this.FieldsToNotUpdate.Add("id");
            this.FieldsToNotInsert.Add("id");
            this.FieldsToNotUpdate.Add("tipo");
            this.FieldsToNotUpdate.Add("numero");
        }
        public override async Task SynchronizeAsync()
        {
            // The cast uses as, so a model of another type gives null; the first call on it then
            // throws inside the try and the run ends as Failed.
            var IntegraVF = IntegrationModel as PellarelIntegrationModel;
            var estado = string.Empty;
            try
            {
                UOW.TerceroRepo.GetQuery();
                var Documentos0 = await IntegraVF.GetPedidosRedencionPellarelDesdeServicioWeb(true, LeerServicioPellarel); 
                 await IntegraVF.ConvertPellarelSalesOrderAndImportToPritelor(Documentos0, "PEF1");
                this.State = SyncState.Completed;
            }
            catch (Exception ex)
            {
                estado = ex.Message;
                // Appends each inner exception's message, separated by spaces, so that after the
                // loop ex is the innermost exception and its ToString() is the detail logged.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    estado = estado + " " + ex.Message;
                }
                // State here is still the value from before the failure, because Failed is
                // assigned only on the next line.
                string msg = $"Error sincronizando datos de tabla {this.EntityName} ------- ESTADO: {this.State.ToString()}  ------->>> {estado}. Detalle de excepción: {ex.ToString()} ";
                this.State = SyncState.Failed;
                Trace.WriteLine(msg);
            }
        }

        /// <summary>
        /// Returns true only when the final save succeeds; exceptions in the interim batch saves
        /// are caught and the loop carries on.
        /// </summary>
        public async Task<bool> ImportarPedidosBulk(List<PedidoVenta> pedidos)
        {   
            var tipodocRedencionID = "PEF1";
            var tipoDoc = this.UOW.TipoDocRepo.Get(t => t.codigo == tipodocRedencionID);
            // Reading consec throws if no document type with code PEF1 exists, before any order is
            // handled.
            _ = tipoDoc.consec;
            // Existing PEF1 documents are loaded once, as tipo, numexterno and id only, and the
            // list is not updated as documents are added below.
            var documentosExistentes = await this.UOW.DocumentoRepo.GetQuery()
                .Where(d => d.tipo == tipodocRedencionID)
                .Select(d => new { d.tipo, d.numexterno, d.id })
                .ToListAsync();
            var documentosAgregados = new List<documento>();
            var catalogos = this.UOW.DC.artcatalogo.ToList();
            foreach (var pedidoVenta in pedidos)
            {
                // SingleOrDefault throws if two existing documents share the same numexterno.
                var existingDoc = documentosExistentes.SingleOrDefault(rx => rx.tipo == tipodocRedencionID & rx.numexterno == pedidoVenta.numexterno);
                if (existingDoc != null)
                    continue;

                // consec grows by one per imported order; skipped orders leave it unchanged.
                tipoDoc.consec += 1;
                var documento0 = pedidoVenta.CloneTo<documento>(true);
                documento0.tipo = tipodocRedencionID;
                // Left-pads with zeros to ten characters, for example "4521" becomes "0000004521";
                // longer codes stay as they are.
                documento0.numero = pedidoVenta.codigoexterno.PadLeft(10, '0');
                documento0.numexterno = pedidoVenta.numexterno;
                documento0.estadoproceso = 1;
                documento0.estado = 0; 
                documento0.revisado = null;
                documento0.anulado = false;
                // One timestamp per order is shared by the document's status change and every item
                // status change.
                var hoy = this.UOW.DC.GetDateTime();
                WorkFlowHelper.ChangeStatusDocument(this.UOW.DC, documento0, EstadoDocumento.Activo, this.UOW.DC.CurrentUser, null, hoy);
                foreach (var itartPedidoVenta in pedidoVenta.DetallesPedido)
                {
                    itart itart0 = itartPedidoVenta.CloneTo<itart>(true);
                    // Single throws unless exactly one catalog's codigoexterno equals the item's
                    // catalogoID as a string.
                    itart0.catalogoID = catalogos.Single(t => t.codigoexterno == itartPedidoVenta.catalogoID.ToString()).id;
                    await WorkFlowHelper.ChangeStatusItart(UOW.DC, documento0, itart0, EstadoDocumento.Pendiente, UOW.DC.CurrentUser,
                      null, hoy, true);

                    documento0.itarts.Add(itart0);
                };
                foreach (var itfpagoPedidoVenta in pedidoVenta.DetallesPago)
                {
                    itfpago itfpago0 = itfpagoPedidoVenta.CloneTo<itfpago>(true);
                    documento0.itfpagos.Add(itfpago0);
                };
                 
                this.UOW.DocumentoRepo.Add(documento0); 
                documentosAgregados.Add(documento0);
                // Saves at 200, 400 and so on added documents and reloads tipoDoc from the
                // database afterwards.
                if (documentosAgregados.Count % 200 == 0)
                {
                    try
                    {
                        await this.UOW.BulkSaveChangesAsync();
                        await this.UOW.ReloadEntity(tipoDoc);
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.Message;
                    }
                }
            }
            try
            {
                // Saves whatever remains after the last full batch, for example the final 50 of
                // 450 documents.
                await this.UOW.BulkSaveChangesAsync();

                return true;
            }
            catch (Exception ex)
            {
                var msg = ex.Message; 
            }
            return false;
        }
    }
}
