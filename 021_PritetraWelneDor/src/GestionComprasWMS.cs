/*
 * Runs a purchase document through a two-step legalization. IniciarLegalizacionCompra works on the
 * caller's unit of work. It reloads the purchase lines and payment lines from the database, copies
 * suggested quantities into cantidadpres through the DocCompra builder, recalculates totals, moves
 * the document into legalization status and saves it. FinalizarLegalizacion first swaps UOW and DC
 * for a fresh unit of work from the delegate, then loads the purchase by id. In one transaction it
 * creates a DC01 return document for lines whose presented and crossed quantities differ, marks
 * the original as legalized and saves both. Both methods refuse a purchase whose queued processes
 * are not yet Procesado.
 */
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Constants.ResourcesMessages;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.Core.Exceptions;
using ERP.Core.Extensions;

namespace Pritetra.WelneDor
{
    public class GestionComprasWMS
    {
        /// <summary>
        /// Factory for new units of work. It is passed on to every DocCompraFactory.Create call,
        /// and FinalizarLegalizacion uses it to replace UOW and DC.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        public ERPContext DC { get; set; }
        public UnitOfWorkEF UOW { get; set; }
        public GestionComprasWMS(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UOW = UoW;
            DC = UoW.DC;
            DelegateCreateUoW = delegateCreateUoW;
        }

        public async Task<documento> IniciarLegalizacionCompra(documento compra)
        {

            // The check runs as a database query, so it throws only when a stored row with this id
            // is not Procesado.
            if (DC.documento.Any((t) => t.id == compra.id && t.estadoproceso != (int)ERP.Constants.EstadoProcesoSistema.Procesado))
                throw new ERP.Core.Exceptions.ValidationException($"El documento de compra: {compra.tipo}-{compra.numero} no está procesado. Debe ejecutar los procesos en cola.");
            await DC.Entry(compra).Collection((t) => t.itarts).LoadAsync();
            await DC.Entry(compra).Collection((t) => t.itfpagos).LoadAsync();
            // Each line is reloaded so that unsaved in-memory edits are dropped and the
            // suggested-quantity comparison uses stored values.
            foreach (var it in compra.itarts)
            {
                DC.Entry(it).Reload();
            }

            foreach (var it in compra.itfpagos)
            {
                DC.Entry(it).Reload();
            }
            #region Sugerido
            //Se crea el objeto (Encabezado) del documento 
            var compraBuilder = DocCompraFactory.Create(compra, UOW, DelegateCreateUoW);
            

            foreach (itart it in compraBuilder.Itarts)
            {
                // Only lines with a suggestion that differs are changed: cantidadpres 10 with
                // cantidadsugerida 8 becomes 8, and a null suggestion leaves 10 as it is.
                if (it.cantidadsugerida.HasValue && it.cantidadpres != it.cantidadsugerida.GetValueOrDefault())
                    compraBuilder.SetCantidadPres(it.cantidadsugerida.GetValueOrDefault(), it);
            }
            #endregion

            /*****************CALCULO DE LAS CANTIDADES TOTALES (SOLO TOTALES NO PARCIALES) DE ITEMS DETALLE Y CABECERA****************************/
            compraBuilder.CalculoVertical();//Calculos van en DocSaveManager
            try
            {
                // The status change is skipped when the document is already LegalizacionEnCurso,
                // so calling this again does not record the transition twice.
                if (compraBuilder.Documento.estadofludoc != ERP.Constants.EstadosFludoc.LegalizacionEnCurso.Codigo)
                    WorkFlowHelper.ChangeStatusDocument(DC, compraBuilder.Documento, ERP.Constants.EstadoDocumento.En_Legalizacion, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(-1));
                DocSaveManager dsmanager = new DocSaveManager(UOW, compraBuilder.Documento);
                await compraBuilder.SaveDocumentAsync(dsmanager);
            }
            catch (Exception ex)
            {
                // Failures in the status change or the save are wrapped, and the original
                // exception is kept as the inner exception.
                throw new ApplicationException("Error iniciando legalización de la compra en WMS", ex);
            }

            // Returns the same instance that was passed in, now holding the reloaded line
            // collections.
            return compra;
        }


        public async Task FinalizarLegalizacion(int documentoID)
        {
            //CREACION DEVOLUCION POR DIFERENCIAS EN CANTIDAD LEGALIZADA PARCIAL
            //Se realiza al finalizar el documento, la devolución por diferencias en cantidad (Y SOLO CANTIDAD, 
            //POR REGLA DE NEGOCIO NO SE PERMITEN CAMBIOS EN VRUNIT,IVA U OTROS) de itarts que se hayan legalizado en cantidades parciales, 
            //se realiza una devolución de la diferencia
            //CREACION DEVOLUCION POR CANTIDADES PARCIALES DE COMPRA 
            var id = documentoID;
            // From here on this instance uses the new context, and later calls on it also use it.
            UOW = DelegateCreateUoW();
            DC = UOW.DC;
            DocCompra compraBuilder = null;
            ERP.Entities.documento Compra = UOW.DocumentoRepo.GetById(id);
            if (DC.documento.Any((t) => t.id == Compra.id && t.estadoproceso != (int)ERP.Constants.EstadoProcesoSistema.Procesado))
                throw new ERP.Core.Exceptions.ValidationException($"El documento de compra: {Compra.tipo}-{Compra.numero} no está procesado. Debe ejecutar los procesos en cola.");
            await DC.Entry(Compra).Collection((t) => t.itarts).LoadAsync();
            await DC.Entry(Compra).Collection((t) => t.itfpagos).LoadAsync();
            // Picks the lines to return: cantidadpres minus cantcruza, with null counted as 0. For
            // example, 10 presented and 7 crossed gives 3, while 10 and 10 gives nothing.
            List<itart> itartsDeDevolucion = Compra.itarts.Where(t => t.cantidadpres - t.cantcruza.GetValueOrDefault(0) != 0).ToList();
            bool AnyDevolucion = itartsDeDevolucion.Any();


            try
            {
                // The return document and the original's status change are committed together, and
                // any exception before Commit leaves neither of them committed.
                using (var tran = DC.Database.BeginTransaction())
                {
                    if (AnyDevolucion)
                    {
                        //Se realiza la devolucion por compra en legalizacion    
                        DC.ChangeTracker.LazyLoadingEnabled = false;
                        var clon = DocumentCloneHelper.GetClonedDocument(Compra, UOW, true, true, true, false, false, true, false, true);
                        var CompraDevolucion = clon.DocClonado;
                        List<itart> itartsClonDevolucion = new List<itart>();
                        List<itfpago> itfpagoClonDevolucion = new List<itfpago>();
                        try
                        {
                            // Clones are walked in their original order, and only those whose
                            // originalID belongs to a returning line are kept. Every clone gets
                            // orden 0, and ReasignarOrdenIts is set to false later.
                            foreach (var it in clon.ItartsClonados.OrderBy((t) => t.orden).ToList())
                            {
                                if (itartsDeDevolucion.Any((t) => t.id == it.originalID))
                                {
                                    itartsClonDevolucion.Add(it);
                                }
                                it.orden = 0;
                            }
                            // Every cloned payment line is carried over to the return, unlike the
                            // item lines.
                            foreach (var it in clon.ItfpagosClonados.OrderBy((t) => t.orden).ToList())
                            {
                                itfpagoClonDevolucion.Add(it);
                                it.orden = 0;
                            }

                            DC.documento.Add(CompraDevolucion);
                            // The return always uses document type DC01, whatever the purchase's
                            // type.
                            var tipodocID = "DC01";
                            var _tipodoc = UOW.TipoDocRepo.GetById(tipodocID);
                            CompraDevolucion.tipodoc = _tipodoc;
                            DC.ChangeTracker.LazyLoadingEnabled = true;
                            compraBuilder = DocCompraFactory.Create(CompraDevolucion, UOW, DelegateCreateUoW);
                            compraBuilder.ReasignarOrdenIts = false;
                            compraBuilder.Documento.fecha = DC.GetDateTime();
                            // The return is created directly as Legalizado, dated now, and linked
                            // back to the purchase through docrela1ID.
                            WorkFlowHelper.ChangeStatusDocument(DC, compraBuilder.Documento, ERP.Constants.EstadoDocumento.Legalizado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(-1));
                            compraBuilder.Documento.docrela1ID = Compra.id;

                            foreach (var itfp in itfpagoClonDevolucion)
                            {
                                compraBuilder.AddItfpago(itfp);
                            }
                            foreach (var it in itartsClonDevolucion)
                            {
                                compraBuilder.AdicionarItart(it);
                                // The quantity returned is the difference computed above, for
                                // example 10 − 7 = 3.
                                decimal cant = it.cantidadpres - it.cantcruza.GetValueOrDefault(0);
                                compraBuilder.SetCantidadPres(cant, it);
                                // vrunit is captured before setVrCostoPromedioSugerido and written
                                // back afterwards, so the return keeps the purchase's unit price.
                                decimal _vrunit = it.vrunit;
                                compraBuilder.setVrCostoPromedioSugerido(it);
                                compraBuilder.SetVrunit(_vrunit, it);
                            }
                            compraBuilder.CalculoVertical();//Calculos van en DocSaveManager
                            DocSaveManager dmSaveDevolucion = new DocSaveManager(UOW, compraBuilder.Documento);
                            await compraBuilder.SaveDocumentAsync(dmSaveDevolucion);
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException("Error realizando devolucion en compra en proceso de legalización");
                        }
                    }
                    // The purchase's tipodoc is loaded and refreshed from the database before the
                    // builder for the original is created.
                    DC.Entry(Compra).Reference((t) => t.tipodoc).Load();
                    DC.Entry(Compra.tipodoc).Reload();
                    compraBuilder = DocCompraFactory.Create(Compra, UOW, DelegateCreateUoW);
                    // The purchase moves to Legalizado only from LegalizacionEnCurso. In any other
                    // state it is still saved, but its status stays as it is.
                    if (Compra.estadofludoc == ERP.Constants.EstadosFludoc.LegalizacionEnCurso.Codigo)
                        WorkFlowHelper.ChangeStatusDocument(DC, Compra, ERP.Constants.EstadoDocumento.Legalizado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(-1));

                    DocSaveManager dmSaveCompra = new DocSaveManager(UOW, compraBuilder.Documento);
                    await compraBuilder.SaveDocumentAsync(dmSaveCompra);
                   
                    // Commit happens only after both saves have succeeded.
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error finalizando legalización de la compra", ex);
            }

        }
    }
}
