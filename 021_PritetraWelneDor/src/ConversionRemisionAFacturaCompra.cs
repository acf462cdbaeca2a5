/*
 * Turns selected lines of purchase receipt remissions into one new, approved purchase document and
 * records how much of each remission line has been crossed. CargarRemisionesSinCruzar fills
 * ItartsRemisionResults for one supplier; callers then set the seleccion flag on rows (or pass a
 * prepared list to the ConvertirRemision overload) before converting. ConvertirRemision clones the
 * chosen lines from the first remission, sets the document type from inventory settings, updates
 * the original lines' crossed quantities and approval state, and saves through DocSaveManager. All
 * work goes through the single UnitOfWorkEF and its context, so nothing is persisted until that
 * save.
 */
using Fennetix.Common.Core.CashFlow;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.Core.Exceptions;
using ERP.Core.Services.Messaging.Email;
using ERP.Core.Sistema;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.DAL.Repositories.Traffic;
using ERP.Entities;
using ERP.Entities.Results;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Constants = ERP.Constants;
using static Pritetra.WelneDor.ConversionRemisionAFacturaCompra;

namespace Pritetra.WelneDor
{
    public class ConversionRemisionAFacturaCompra
    {
        /// <summary>
        /// Same context as UoW.DC, so entities changed here and through UoW are tracked together
        /// and saved in one call.
        /// </summary>
        private ERPContext OC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Passed on to DocCompraFactory.Create for the new purchase document.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// Read in ConvertirRemision for the purchase document type to create.
        /// </summary>
        InventoryCompanySettings ParametrosInventario;

        public tercero ProveedorNuevaCompra { get; set; }
        public DateTime FechaNuevaCompra { get; set; }
        public string NumeroExternoNuevaCompra { get; set; }
        public List<ItartRemisionRecepcionCompraResult> ItartsRemisionResults { get; set; }
        /// <summary>
        /// The context, the empty result list and the inventory settings all come from the given
        /// unit of work; the header values keep their defaults until set.
        /// </summary>
        public ConversionRemisionAFacturaCompra(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            this.ItartsRemisionResults = new List<ItartRemisionRecepcionCompraResult>();
            this.ParametrosInventario = new InventoryCompanySettings(UoW);            
        }

        /// <summary>
        /// A FechaNuevaCompra left at default(DateTime) makes ConvertirRemision use the context's
        /// current date instead.
        /// </summary>
        public ConversionRemisionAFacturaCompra(UnitOfWorkEF UoW, tercero ProveedorNuevaCompra, DateTime FechaNuevaCompra, string NumeroExternoNuevaCompra, Func<UnitOfWorkEF> delegateCreateUoW) : this(UoW, delegateCreateUoW)
        {
            this.ProveedorNuevaCompra = ProveedorNuevaCompra;
            this.FechaNuevaCompra = FechaNuevaCompra;
            this.NumeroExternoNuevaCompra = NumeroExternoNuevaCompra;
        }

        public delegate void InfoProcesoEventHandler(string mensaje);
        public event InfoProcesoEventHandler InfoProceso;

        /// <summary>
        /// Raises InfoProceso only when a handler is attached.
        /// </summary>
        public void OnInfoProceso(string mensaje)
        {
            if (InfoProceso != null) InfoProceso(mensaje);
        }

        public async Task<List<ItartRemisionRecepcionCompraResult>> CargarRemisionesSinCruzar(List<int> RemisionRecepcionCompraIds)
        {
            // The supplier is taken from the first ID only; an empty list makes First throw.
            string proveedorID = OC.documento.Where(t => t.id == RemisionRecepcionCompraIds.First()).Select(tt => tt.terceroID).First();

            // With one remission the search is limited to that document; with several, every
            // pending line of the supplier is loaded and then narrowed to the given document IDs.
            if (RemisionRecepcionCompraIds.Count == 1)
            {
                DocDevolucionCompraRemisionRecepcionSearch docAsociado = new DocDevolucionCompraRemisionRecepcionSearch(UoW);
                docAsociado.documento.tercero = new tercero() { id = proveedorID };
                docAsociado.ListaRemisionRecepcionCompra1 = new List<documento>() { OC.documento.Where(t => t.id == RemisionRecepcionCompraIds.First()).Single() };
                this.ItartsRemisionResults = await docAsociado.GetItartRemisionRecepcionbyProvId();
            }
            else
            {
                this.ItartsRemisionResults = await new DocSearch(UoW) { documento = { tercero = new tercero() { id = proveedorID } } }.GetItartRemisionRecepcionCompraByProvId();
                this.ItartsRemisionResults = this.ItartsRemisionResults.Where(t => RemisionRecepcionCompraIds.Contains(t.documentoID)).ToList();
            }

            return this.ItartsRemisionResults;
        }

        public async Task<bool> ConvertirRemision()
        {
            // Only rows flagged seleccion are converted.
            var itartsSeleccionadosIds = this.ItartsRemisionResults.Where(t => t.seleccion).Select(t => t.id).ToList();

            if (!itartsSeleccionadosIds.Any())
            {
                throw new ValidationException("No se seleccionó al menos una remisión para realizar la operación");
            }


            // Counts distinct supplier IDs in the loaded list; more than one aborts before
            // anything is changed.
            int proveedoresDistintos = ItartsRemisionResults.Select(t => t.proveedorID).Distinct().Count();

            if (proveedoresDistintos > 1)
            {
                throw new ValidationException("Las remisiones seleccionadas pertenecen a proveedores diferentes. Se abortará el proceso");
            }

            string tipoDocCompraRelacionada = this.ParametrosInventario.TipodocCompraParaRecepcionOrdenCompra.Value;
            if (string.IsNullOrEmpty(tipoDocCompraRelacionada))
            {
                throw new ValidationException("No se definió un documento de compra para la recepción de orden de compra");
            }

            // Navigations are loaded so they can be copied onto the clones, and so the original
            // documents are at hand for status changes.
            List<itart> ItartsRemisionOriginales = OC.itart
                .Include(t => t.documento)
                .Include(t => t.articulo)
                .Include(t => t.bodega)
                .Include(t => t.areadatos)
                .Where(it => itartsSeleccionadosIds.Contains(it.id)).ToList();
            IEnumerable<documento> remisionesOriginales = ItartsRemisionOriginales.Select(t => t.documento).Distinct();

            // The first remission supplies the header: supplier, data area and docrela1ID of the
            // new document.
            documento DocumentoOriginalGestion = remisionesOriginales.First();

            // Only the selected original lines are cloned into the new document.
            ClonedDocumentElement docClonacion = DocumentCloneHelper.GetClonedDocumentByParts(DocumentoOriginalGestion, this.UoW, true, ItartsRemisionOriginales);

            documento NuevaFacturaCompra = docClonacion.DocClonado;


            foreach (itart itcompraClonado in docClonacion.ItartsClonados.OrderBy(t => t.orden).ToList())
            {
                // Single throws if a clone's originalID does not match exactly one loaded original
                // line.
                itart itartOriginal = ItartsRemisionOriginales.Single(t => t.id == itcompraClonado.originalID);
                itcompraClonado.bodega = itartOriginal.bodega;
                itcompraClonado.areadatos = itartOriginal.areadatos;
                itcompraClonado.articulo = itartOriginal.articulo;
            }

            // Added to the context so it is tracked and saved with the other changes.
            OC.documento.Add(NuevaFacturaCompra);

            tipodoc tipodoc = UoW.TipoDocRepo.GetById(tipoDocCompraRelacionada);

            NuevaFacturaCompra.tipodoc = tipodoc;
            NuevaFacturaCompra.tercero = DocumentoOriginalGestion.tercero;
            NuevaFacturaCompra.areadatos = DocumentoOriginalGestion.areadatos;

            DocCompra docCompraB = DocCompraFactory.Create(NuevaFacturaCompra, UoW, DelegateCreateUoW);
            // Keeps the line order copied from the clones.
            docCompraB.ReasignarOrdenIts = false;

            docCompraB.Documento.fecha = this.FechaNuevaCompra != default(DateTime) ? this.FechaNuevaCompra : OC.GetDateTime();
            docCompraB.Documento.numexterno = this.NumeroExternoNuevaCompra;

            WorkFlowHelper.ChangeStatusDocument(OC, NuevaFacturaCompra, Constants.EstadoDocumento.Aprobado, OC.CurrentUser);

            OnInfoProceso("Creando factura de compra para las remisiones seleccionadas");
            NuevaFacturaCompra.docrela1ID = DocumentoOriginalGestion.id;

            docCompraB.SetCondicionPagoTercero(docCompraB.Documento.tercero);

            foreach (itart itartNuevaCompra in docClonacion.ItartsClonados)
            {
                string bodegaID = itartNuevaCompra.bodegaID;
                itartNuevaCompra.bodegaID = bodegaID;

                docCompraB.AdicionarItart(itartNuevaCompra);
                // The quantity to invoice comes from the result row, not from the original line,
                // so a caller can invoice part of a remission line.
                ItartRemisionRecepcionCompraResult itInfoCruzado = this.ItartsRemisionResults.Single(t => t.id == itartNuevaCompra.originalID);

                docCompraB.SetCantidadPres(itInfoCruzado.cantidadpres, itartNuevaCompra);

                decimal cantidadRemPresmod = itInfoCruzado.cantidadpres;

                itartNuevaCompra.cantcruza = null;
                itartNuevaCompra.cantidadrecibe = null;

                await WorkFlowHelper.ChangeStatusItart(this.OC, NuevaFacturaCompra, itartNuevaCompra, Constants.EstadoDocumento.Aprobado, OC.CurrentUser);

                itart itartRemisionOriginal = ItartsRemisionOriginales.Single(t => t.id == itartNuevaCompra.originalID);
                // A null crossed quantity counts as 0. Example: cantidadpres 10, first conversion
                // of 4 gives cantcruza 4 (not crossed); a later conversion of 6 gives 10, which
                // equals cantidadpres and sets cruzado.
                itartRemisionOriginal.cantcruza = itartRemisionOriginal.cantcruza.GetValueOrDefault(0) + cantidadRemPresmod;

                if (itartRemisionOriginal.cantcruza == itartRemisionOriginal.cantidadpres)
                {
                    itartRemisionOriginal.cruzado = true;
                }

                // The original line's status change is dated with an elapsed-time offset of -1
                // from the context time rather than the plain current time.
                await WorkFlowHelper.ChangeStatusItart(this.OC, remisionesOriginales.Single(t => t.id == itartRemisionOriginal.documentID), itartRemisionOriginal, Constants.EstadoDocumento.Aprobado
                   , OC.CurrentUser
                   , null
                   , OC.GetDateTimeWithElapsedTime(-1)
                   , true
                   );

                // Links each new line back to the remission line it came from.
                itartNuevaCompra.itartrID = (int?)itartNuevaCompra.originalID;
            }



            // Runs after every line has been added and given its quantity.
            docCompraB.CalculoVertical();
            foreach (documento docRem in remisionesOriginales)
            {
                // A remission is set to approved only when every one of its lines is approved.
                if (docRem.itarts.All(t => t.estado == (int)Constants.EstadoDocumento.Aprobado))
                {
                    WorkFlowHelper.ChangeStatusDocument(OC, docRem, Constants.EstadoDocumento.Aprobado, OC.CurrentUser, manualdate: OC.GetDateTimeWithElapsedTime(-1));
                }
            }

            // Saving persists the new document together with the tracked changes to the
            // remissions; any failure is rethrown as ApplicationException with the original as
            // inner exception.
            try
            {
                var saveManager = new DocSaveManager(UoW, docCompraB.Documento);
                await docCompraB.SaveDocumentAsync(saveManager);
                InfoProceso?.Invoke($"Finalizando compra {docCompraB.Documento.tipo}-{docCompraB.Documento.numero}");
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creando compra basado en orden de compra", ex);
            }

            return true;
        }

        /// <summary>
        /// Replaces the stored result list, so rows loaded by CargarRemisionesSinCruzar are
        /// discarded.
        /// </summary>
        public async Task<bool> ConvertirRemision(List<ItartRemisionRecepcionCompraResult> ItartsRemisionResults)
        {
            this.ItartsRemisionResults = ItartsRemisionResults;
            return await ConvertirRemision();
        }
    }
}
