/*
 * Turns an inventory document into automatic accounting lines (itcontab) and saves them through a
 * unit of work, reporting progress to an optional notifier that can cancel. Imputar loads the
 * document's accounting view and builds per-item inventory lines, impoconsumo lines, separate IVA
 * expense lines and IVA lines grouped by rate. It collects them in the document's Itcontabsauto
 * list, fills in any missing third party and cost center, and adds them to the context.
 * TrasladoBodega builds origin and destination lines for warehouse transfers, plus inter-area
 * balancing and commission lines when they apply. Once the lines are built, both methods mark the
 * document as imputed, remove the previous automatic imputation, bulk-save, recompute equal sums
 * and reload the tracked document.
 */
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Integration;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Stateless holder of static methods, so each call works only on the unit of work it is given
    /// or creates.
    /// </summary>
    public class ImpuNotaInventario
    {

        #region Métodos de Notificación

        /// <summary>
        /// Notifica a la aplicacion (si el delegado del notificador es != null), el paso a realizar.
        /// </summary>
        /// <param name="notif">El delegado notificador</param>
        /// <param name="msg">El mensaje a notificar</param>
        /// <param name="Marquee">Si se debe mostrar un topo tipo marquee para indicar progreso indefinido</param>
        /// <param name="GrabacionFinal">Si se especifica se notifica el paso grabación final</param>
        /// <exception cref="ApplicationException"></exception>
        internal static void NotifiCambiopaso(INotificaImpu notif, string msg, bool Marquee = false, int GrabacionFinal = -1)
        {
            // A null notifier makes the call a no-op, so callers can pass their optional notifier
            // straight through without checking it.
            if (notif != null)
            {
                // Each step change resets the counters: Total -1 asks for an indefinite marquee,
                // Total 0 with Actual 0 starts an empty determinate bar.
                notif.Paso = msg;
                if (Marquee)
                    notif.Total = -1;
                else
                    notif.Total = 0;

                notif.Actual = 0;

                TipoNotificacionEnum tiponot = TipoNotificacionEnum.Paso;
                // -1 is the "not a final save" marker; any other value, including 0, is stored as
                // the record count and switches the notification type to GrabacionFinal.
                if (GrabacionFinal != -1)
                {
                    notif.NumeroItcontsAGrabar = GrabacionFinal;
                    tiponot = TipoNotificacionEnum.GrabacionFinal;
                }

                // The notifier's return value is the cancel request, and turning it into an
                // ApplicationException unwinds the whole imputation from whatever step it is in.
                bool cancel = notif.NotificaProgreso(tiponot);

                if (cancel)
                    throw new ApplicationException("El usuario canceló la operación");
            }
        }

        /// <summary>
        /// Notifica a la aplicación para que actualice el progreso de la operación
        /// </summary>
        /// <param name="notif"></param>
        /// <param name="tot"></param>
        /// <param name="actual"></param>
        /// <exception cref="ApplicationException"></exception>
        internal static void NotifiProgreso(INotificaImpu notif, int tot, int actual)
        {
            // Unlike the step change, this only sets the counters. For example, tot 40 and actual
            // 3 reports item 3 of 40, and a cancel request here also throws.
            if (notif != null)
            {
                notif.Total = tot;

                notif.Actual = actual;

                bool cancel = notif.NotificaProgreso(TipoNotificacionEnum.Progreso);

                if (cancel)
                    throw new ApplicationException("El usuario canceló la operación");
            }
        }

        #endregion

        /// <summary>
        /// Imputa (contabiliza) un documentoID
        /// </summary>
        /// <param name="documentoID"></param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        /// <param name="ImputarCuentaAjuste"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException"></exception>
        /// <exception cref="Exception"></exception>
        public static bool Imputar(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null, bool ImputarCuentaAjuste = true, INotificaImpu Notificador = null)
        {
            // When no external unit of work is passed, one is created through the delegate, and
            // its context is disposed at the end of this method.
            UnitOfWorkEF unitOfWork = UoWex ?? delegateCreateUoW();
            ERPContext db = unitOfWork.DC;
            UnitOfWorkEF UoW = unitOfWork;

            int totalItems = 0;
            int actualItem = 0;

            NotifiCambiopaso(Notificador, "Obteniendo información de documento", Marquee: true);

            // Loads the document together with its item and account data. Everything below reads
            // from this result rather than querying the entities again.
            DocumentContabResult docResult = unitOfWork.DocumentoRepo.GetDocumentForContabResult(documentoID);

            if (docResult == null)
                throw new ApplicationException("No se encontró el documento");

            //Verifica si el documento se contabiliza CLB 1: Manual
            if (docResult.TipoContabilizacion == 1)
            {
                // Manual documents are only flagged as imputed and return true without generating
                // any automatic lines.
                contabUtil.MarcarDocComoImputado(db, documentoID);
                return true;
            }

            //Determina la clase de comprobante del documento
            ClaseComprobanteEnum clComprob = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;

            //Genera la imputación de impoconsumo e inventario
            contabUtil.GenerarImpuInventario(docResult, db, Notificador);

            #region Generación de imputacion de la cuenta de balance

            // When adjustment imputation is off or the document total is zero, the whole item and
            // IVA section is skipped. Only the lines already in Itcontabsauto are then saved.
            if (ImputarCuentaAjuste && docResult.VrTotal != 0)
            {
                NotifiCambiopaso(Notificador, "Imputando cuentas de ajuste", Marquee: true);
                totalItems = docResult.ItartsForContabResults.Count();
                actualItem = 1;

                // The second call switches the bar from marquee to determinate mode before the
                // per-item progress reports start.
                NotifiCambiopaso(Notificador, "Imputando cuentas de ajuste");

                // When the document has a concept, its name and ID are joined with " - " and
                // appended to every item line's detail.
                string Detadocu = null;
                if (!string.IsNullOrEmpty(docResult.ConceptoID))
                    Detadocu = docResult.NombreConcepto + " - " + docResult.ConceptoID;

                //Se recorren los items y se arma el listado de comprobables para la colección de items
                var itcontabs = new List<itcontab>();
                foreach (DocumentContabItartResult I in docResult.ItartsForContabResults)
                {
                    var artID = I.ArticuloID;

                    // The item's amount is cost plus impoconsumo, and IVA is added only when the
                    // rate has no separate expense account. Example: cost 100, ICO 8, IVA 19 with
                    // no expense account gives 127; with an expense account it gives 108, and the
                    // 19 goes to its own line below.
                    decimal mopi = I.VrCostoTotal + I.VrIco;

                    if (I.VrIva != 0)
                        if (string.IsNullOrEmpty(I.TarIvaCtaGastoIvaConsumoID))
                            mopi += I.VrIva;

                    // Items whose combined amount is zero produce no inventory line, but they
                    // still go through the ICO and IVA checks below.
                    if (mopi != 0)
                    {
                        if (clComprob == ClaseComprobanteEnum.ConsumoMateriasPrimas)
                        {
                            if (string.IsNullOrEmpty(I.CtaSalidaID))
                                throw new Exception("No se especificó una cuenta de entrada para la materia prima en los ítems del documento.");

                        }
                        else if (string.IsNullOrEmpty(I.CtaSalidaID))
                            throw new Exception("No se especificó una cuenta de salida para el inventario en los ítems del documento.");

                        var itc = new itcontab()
                        {
                            auto = true,
                            areadatosID = I.AreaDatosID,
                            documentID = docResult.Id,
                            itemsID = I.Id,
                            detalle = artID.ToString() + string.Format(" ({0}) {1} ", I.Cantidad.ToString("#,0.####"), I.Detalle) + (!string.IsNullOrEmpty(Detadocu) ? " " + Detadocu : string.Empty),
                            terceroID = I.TerceroID1,
                            ccostoID = I.ccostoID,
                            cuentaID = I.CtaSalidaID
                        };

                        // The sign of the amount picks the side, and only absolute values are
                        // stored. Example: an amount of 127 is credited for purchase entries and
                        // finished-product entries, and debited for raw-material consumption and
                        // for outputs or reservations; an amount of -127 does the reverse.
                        switch (clComprob)
                        {
                            case ClaseComprobanteEnum.EntradaPorCompra:
                            case ClaseComprobanteEnum.EntradaProductosPT:
                            case ClaseComprobanteEnum.DevolucionDeInventariReservado:
                                itc.debito = mopi < 0 ? Math.Abs(mopi) : 0;
                                itc.credito = mopi > 0 ? mopi : 0;
                                break;
                            case ClaseComprobanteEnum.ConsumoMateriasPrimas:
                                itc.debito = mopi > 0 ? mopi : 0;
                                itc.credito = mopi < 0 ? Math.Abs(mopi) : 0;
                                break;
                            default: //SalidaDeInventarios ReservaDeInventarios
                                itc.debito = mopi > 0 ? mopi : 0;
                                itc.credito = mopi < 0 ? Math.Abs(mopi) : 0;
                                break;
                        }

                        // Bases are copied only for inventory outputs, and only when both VrValor2
                        // and VrValor3 have values; otherwise the line keeps its default bases.
                        if (docResult.ClaseDoc == ClasesComprobante.SalidaDeInventarios.Codigo)
                        {
                            if (I.VrValor2.HasValue)
                                if (I.VrValor3.HasValue)
                                {
                                    itc.@base = I.VrValor2.Value;
                                    itc.base2 = I.VrValor3.Value;
                                }
                        }

                        itcontabs.Add(itc);
                    }

                    // Genera el Ico
                    if (I.VrIco != 0)
                    {
                        // A false result from the impoconsumo account check ends the method with
                        // false. Nothing has been added to db.itcontab or saved by this method at
                        // that point.
                        if (!contabUtil.ValidaCuentaImpoconsumo(I.GrupoCtasResult, artID))
                            return false;

                        // The ICO line is added straight to Itcontabsauto without going through
                        // the summarizing step, and its third party and cost center are filled in
                        // later from the document.
                        itcontab ico = new itcontab()
                        {
                            auto = true,
                            areadatosID = I.AreaDatosID,
                            documentID = docResult.Id,
                            cuentaID = I.GrupoCtasResult.ctaipoconID,
                            cantidad = 0
                        };

                        ico.debito = 0;
                        ico.credito = I.VrIco;

                        docResult.Itcontabsauto.Add(ico);
                    }

                    //Genera la imputacion del iva
                    if (I.VrIva != 0)
                    {
                        //Valida que tenga cuenta de iva por consumo
                        if (I.TarIvaID == null || string.IsNullOrEmpty(I.TarIvaCtaIvaConsumoID))
                        {
                            throw new Exception("No se hace especificado la cuenta de iva por consumo. Ingrese a tarifas de iva y especifique la cuenta.");
                        }

                        if (!string.IsNullOrEmpty(I.TarIvaCtaGastoIvaConsumoID))
                        {
                            //Genera el comprobante por separado.
                            var itciva = new itcontab()
                            {
                                auto = true,
                                areadatosID = I.AreaDatosID,
                                documentID = docResult.Id,
                                detalle = $"Gasto por iva generado {I.PIva}% en consumo",
                                terceroID = I.TerceroID1,
                                ccostoID = I.ccostoID,
                                cuentaID = I.TarIvaCtaGastoIvaConsumoID
                            };

                            // In every class, a positive IVA goes to the debit of the expense
                            // account and a negative IVA goes to the credit side as its absolute
                            // value.
                            switch (clComprob)
                            {
                                case ClaseComprobanteEnum.EntradaPorCompra:
                                case ClaseComprobanteEnum.EntradaProductosPT:
                                case ClaseComprobanteEnum.DevolucionDeInventariReservado:
                                    itciva.debito = I.VrIva > 0 ? I.VrIva : 0;
                                    itciva.credito = I.VrIva < 0 ? Math.Abs(I.VrIva) : 0;
                                    break;
                                case ClaseComprobanteEnum.ConsumoMateriasPrimas:
                                    itciva.debito = I.VrIva > 0 ? I.VrIva : 0;
                                    itciva.credito = I.VrIva < 0 ? Math.Abs(I.VrIva) : 0;
                                    break;
                                default: //SalidaDeInventarios ReservaDeInventarios
                                    itciva.debito = I.VrIva > 0 ? I.VrIva : 0;
                                    itciva.credito = I.VrIva < 0 ? Math.Abs(I.VrIva) : 0;
                                    break;
                            }

                            if (docResult.ClaseDoc == ClasesComprobante.SalidaDeInventarios.Codigo)
                            {
                                if (I.VrValor2.HasValue)
                                    if (I.VrValor3.HasValue)
                                    {
                                        itciva.@base = I.VrValor2.Value;
                                        itciva.base2 = I.VrValor3.Value;
                                    }
                            }

                            // The expense line joins the item lines list, so it is summarized
                            // together with them.
                            itcontabs.Add(itciva);
                        }
                    }

                    // Notifica el avance
                    NotifiProgreso(Notificador, totalItems, actualItem);
                    // The counter advances even for items that produced no line, so the progress
                    // total always matches the item count.
                    actualItem += 1;
                }

                // Only the item and IVA expense lines collected in this loop are summarized before
                // being appended to the document's automatic lines.
                var itcsResu = contabUtil.GetContabilizacionInventarioResumida(docResult.Id, itcontabs);

                foreach (var itc in itcsResu)
                    docResult.Itcontabsauto.Add(itc);


                NotifiCambiopaso(Notificador, "Imputando iva");

                // One IVA line is made per combination of rate, percentage, consumption account
                // and data area. Example: items with IVA 19 and 38 and totals 100 and 200 in the
                // same group give one line crediting 57 with base 300.
                var resumensiva = docResult.ItartsForContabResults
                                        .Where(it => it.VrIva != 0)
                                        .GroupBy(it => new { it.TarIvaID, it.PIva, it.TarIvaCtaIvaConsumoID, it.AreaDatosID })
                                        .Select(g => new
                                        {
                                            tarivaID = g.Key.TarIvaID,
                                            VrIvaSum = g.Sum(it => it.VrIva),
                                            VrTotalBaseSum = g.Sum(it => it.VrTotal),
                                            piva = g.Key.PIva,
                                            ctaivaconsumoID = g.Key.TarIvaCtaIvaConsumoID,
                                            g.Key.AreaDatosID
                                        })
                                        .ToList();

                totalItems = resumensiva.Count();
                actualItem = 1;

                //Recorre las tarifas de iva
                foreach (var ctaiva in resumensiva)
                {
                    var itciva = new itcontab()
                    {
                        auto = true,
                        areadatosID = ctaiva.AreaDatosID,
                        documentID = docResult.Id,
                        detalle = string.Format("IVA POR CONSUMO {0}", ctaiva.piva.ToString("#,0.##")),
                        cantidad = 0,
                        cuentaID = ctaiva.ctaivaconsumoID,
                        debito = ctaiva.VrIvaSum < 0 ? Math.Abs(ctaiva.VrIvaSum) : 0,
                        credito = ctaiva.VrIvaSum > 0 ? ctaiva.VrIvaSum : 0,
                        @base = ctaiva.VrTotalBaseSum,
                    };

                    docResult.Itcontabsauto.Add(itciva);

                    // Notifica el avance
                    NotifiProgreso(Notificador, totalItems, actualItem);
                    actualItem += 1;

                } //Fin recorre tarifas de iva
            } //Fin Cuentas de contrapartida
            #endregion

            #region Genera la imputacion completa

            NotifiCambiopaso(Notificador, "Asignando tercero y ccosto");

            //Guarda toda la imputacion en memoria, para disponibilizarla para las validaciones
            totalItems = docResult.Itcontabsauto.Count;
            actualItem = 1;
            // Every automatic line, whatever step produced it, gets the document's third party and
            // cost center if it has none, and the document ID is set again before it is staged in
            // the context.
            foreach (itcontab it in docResult.Itcontabsauto)
            {
                var dr = docResult;
                if (it.terceroID == null)
                    it.terceroID = docResult.TerceroID1;
                if (it.ccostoID == null)
                    it.ccostoID = docResult.CcostoID;
                it.documentID = dr.Id;

                db.itcontab.Add(it);

                // Notifica el avance
                NotifiProgreso(Notificador, totalItems, actualItem);
                actualItem += 1;
            }

            // Reports the final save with the number of lines. A cancel here throws before the
            // document is marked and before BulkSaveChanges runs.
            NotifiCambiopaso(Notificador, "Grabando  " + docResult.Itcontabsauto.Count.ToString() + "  registros contables", GrabacionFinal: docResult.Itcontabsauto.Count);
            //Marca el documento como imputado
            contabUtil.MarcarDocComoImputado(db, documentoID, true);

            //Elimina la anterior imputacion automática
            contabUtil.EliminarImputacionAuto(db, documentoID);

            UoW.BulkSaveChanges(false);
            #endregion

            #region Actualiza la columna sumas iguales del documento y refresca el documento
            // Equal sums are computed after the bulk save, once the new lines have been written.
            contabUtil.CalcularSumasIguales(db, documentoID);
            // Only a document already tracked by this context is reloaded, so the caller's
            // in-memory copy reflects the values after the save and the sums step.
            var d = db.documento.Local.SingleOrDefault(t => t.id == docResult.Id);
            if (d != null)
            {
                db.Entry(d).Reload();
            }

            #endregion

            // A caller-supplied unit of work is left open for further use; only a context created
            // here is disposed.
            if (UoWex == null)
            {
                db.Dispose();
            }

            return true;
        }

        /// <summary>
        /// De acuerdo a las cuentas especificadas en la contabilización de la empresa genera un comprobable de traslado de bodega,
        /// si se especifica CodigoEmpresa también genera el comprobable de ajuste por cuenta de inter-áreas. También genera los comprobables de commisión e intersegmento para operaciones inter-áreas
        /// </summary>
        /// <param name="documentoID"></param>
        /// <param name="delegateCreateUoW"></param>
        /// <param name="UoWex"></param>
        public static bool TrasladoBodega(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // Same ownership rule as Imputar: the delegate is used only when no unit of work is
            // passed, and in that case both the context and the unit of work are disposed at the
            // end.
            UnitOfWorkEF unitOfWork = UoWex ?? delegateCreateUoW();
            ERPContext db = unitOfWork.DC;
            int totalItems = 0;

            DocumentContabResult docResult = unitOfWork.DocumentoRepo.GetDocumentForContabResult(documentoID);

            if (docResult == null)
                throw new ApplicationException("No se encontró el documento");

            ClaseComprobanteEnum clcomprob = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;

            int numItem = 1;
            // The company settings give the inter-area accounts and the AreaDatos switch. The
            // balancing account is read before the loop, but it is only checked further down.
            var acs = new AccountingCompanySettings(unitOfWork);
            var scs = new SpecialCompanySettings(unitOfWork);
            string ctaBalanceoInterad = acs.CtaBalanceoInterad.Value;

            var itcontabs = new List<itcontab>();
            foreach (DocumentContabItartResult I in docResult.ItartsForContabResults)
            {
                // Checks the article's inventory account before the account is resolved for both
                // of its lines.
                contabUtil.ValidaCuentaInventario(I.GrupoCtasResult, I.ArticuloID);

                // Se toma primero el costo en caso de abastecimiento es positivo el costo por lo tanto si hay entrada debe ser débito
                decimal costoto = I.VrCostoTotal;

                // Origin side: the item's full cost is credited to its inventory account in the
                // document's own data area.
                itcontab itc1 = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.AreadatosID,
                    documentID = docResult.Id,
                    id = I.Id,
                    terceroID = docResult.TerceroID1,
                    ccostoID = I.ccostoID,
                    ref1 = I.Ref1,
                    ref2 = I.Ref2,
                    ref3 = I.Ref3,
                    cuentaID = contabUtil.GetCtaInventID(I),
                    detalle = I.Detalle,
                    debito = 0, //Para abastecimientos es siempre cero en la salida
                    credito = I.VrCostoTotal,
                };

                itcontabs.Add(itc1);

                // Carga para contabilizar el destino de la operación inter-áreas
                if (docResult.EstadoFludoc != EstadosFludoc.TrasladoDeInventarioDespachado.Codigo)
                {
                    itcontab itc2 = new itcontab()
                    {
                        auto = true,
                        areadatosID = I.AreaDatosID,
                        empresaID = I.AreadatosEmpresaID,
                        documentID = docResult.Id,
                        terceroID = docResult.TerceroID1,
                        ccostoID = I.ccostoID,
                        ref1 = I.Ref1,
                        ref2 = I.Ref2,
                        ref3 = I.Ref3,
                        cuentaID = contabUtil.GetCtaInventID(I),
                        detalle = I.Detalle,
                    };

                    if (docResult.ClaseDoc == ClasesComprobante.AbastecimientoInterad.Codigo)
                    {
                        itc2.debito = costoto;
                    }
                    else
                        itc2.debito = I.VrCostoTotal;

                    itc2.credito = 0; //Para devol_abastecimientos es siempre cero

                    //Fin carga para contabilizar el destino de la operación inter-áreas

                    itcontabs.Add(itc2);
                }

                numItem += 1;
            } //Fin for each IT del documento

            // The per-item lines are summarized and added straight to the context, unlike Imputar,
            // which first collects lines in Itcontabsauto.
            var itcsResu = contabUtil.GetContabilizacionInventarioResumida(docResult.Id, itcontabs);
            foreach (var it in itcsResu)
                db.itcontab.Add(it);


            //Determina si el traslado es entre bodegas del mismo seg/subseg para validar y agregar el ajuste interáreas en ER
            var acentre = docResult.ClaseDoc == ClasesComprobante.AbastecimientoInterad.Codigo || docResult.ClaseDoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo;
            var esinter = false;
            // Without the AreaDatos setting no inter-area adjustment is made. With it, supply and
            // supply-return documents always count, and a transfer between warehouses counts only
            // when some item's area differs from the document's. && binds tighter than ||, so the
            // area check applies only to transfers.
            if (scs.AreaDatos.Value)
                esinter = acentre || docResult.ClaseDoc == ClasesComprobante.TrasladoEntreBodegas.Codigo && !docResult.ItartsForContabResults.All(IT => IT.AreaDatosID == docResult.AreadatosID);

            if (esinter)
            {
                // Guards the First() calls in this block, which take the destination area and
                // company from the first item.
                if (!docResult.ItartsForContabResults.Any())
                    throw new ApplicationException("El documento no contiene items de articulo");

                if (string.IsNullOrEmpty(ctaBalanceoInterad))
                    throw new ArgumentNullException("ctaBalanceoInterad", "Falta especificar la cuenta de balanceo interáreas de datos, en los parametros contables de la empresa");

                // The two adjustment lines balance each other. Example: item costs 300 and 200
                // give a 500 debit to the balancing account in the origin area and a 500 credit to
                // it in the destination area.
                decimal totalcosto = docResult.ItartsForContabResults.Sum(it => it.VrCostoTotal);

                var itcSalInter = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.AreadatosID,
                    documentID = docResult.Id,
                    terceroID = docResult.Tercero2ID,
                    ccostoID = docResult.CcostoID,
                    cuentaID = ctaBalanceoInterad,
                    debito = totalcosto,
                    credito = 0,
                    detalle = "Ajuste intersegmento origen"
                };

                db.itcontab.Add(itcSalInter);

                itcontab itcEntrInter = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.ItartsForContabResults.First().AreaDatosID,
                    empresaID = docResult.ItartsForContabResults.First().AreadatosEmpresaID,
                    documentID = docResult.Id,
                    terceroID = docResult.TerceroID1,
                    ccostoID = docResult.CcostoID,
                    debito = 0,
                    cuentaID = ctaBalanceoInterad,
                    credito = totalcosto,
                    detalle = "Ajuste intersegmento destino"
                };

                db.itcontab.Add(itcEntrInter);
            }

            // Commission lines depend only on the document class, not on the AreaDatos setting,
            // and both accounts must be configured or an ArgumentNullException is thrown.
            if (docResult.ClaseDoc == ClasesComprobante.AbastecimientoInterad.Codigo || docResult.ClaseDoc == ClasesComprobante.DevolAbastecimientoInterad.Codigo)
            {
                string ctaComis = acs.CtaComisionInterad.Value;
                string ctaCostoInterad = acs.CtaCostoInterad.Value;
                if (string.IsNullOrEmpty(ctaComis))
                    throw new ArgumentNullException("CtaComisionInterad", "Falta especificar la cuenta de comisión por operación interáreas, en los parametros contables de la empresa");

                if (string.IsNullOrEmpty(ctaCostoInterad))
                    throw new ArgumentNullException("CtaCostoInterad", "Falta especificar la cuenta de costo por operación interáreas, en los parametros contables de la empresa");

                // The total discount drives four lines that balance within each area. Example:
                // with a total of 30, the origin credits commission 30 and debits the balancing
                // account 30, and the destination debits cost 30 and credits the balancing account
                // 30.
                decimal totaldto = docResult.ItartsForContabResults.Sum(it => it.VrDto);

                var fromAccountComision = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.AreadatosID,
                    documentID = docResult.Id,
                    terceroID = docResult.TerceroID1,
                    ccostoID = docResult.CcostoID,
                    cuentaID = ctaComis,
                    debito = 0,
                    credito = totaldto,
                    detalle = "Comisión abastecimiento"
                };

                db.itcontab.Add(fromAccountComision);

                var fromContraPartInter = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.AreadatosID,
                    documentID = docResult.Id,
                    terceroID = docResult.Tercero2ID,
                    ccostoID = docResult.CcostoID,
                    cuentaID = ctaBalanceoInterad,
                    debito = totaldto,
                    credito = 0,
                    detalle = "Comisión abastecimiento ContraP."
                };

                db.itcontab.Add(fromContraPartInter);

                var toAccountCosto = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.ItartsForContabResults.First().AreaDatosID,
                    empresaID = docResult.ItartsForContabResults.First().AreadatosEmpresaID,
                    documentID = docResult.Id,
                    terceroID = docResult.TerceroID1,
                    ccostoID = docResult.CcostoID,
                    cuentaID = ctaCostoInterad,
                    debito = totaldto,
                    credito = 0,
                    detalle = "Cuenta costo de operacion destino"
                };

                db.itcontab.Add(toAccountCosto);

                var toContraPartInter = new itcontab()
                {
                    auto = true,
                    areadatosID = docResult.ItartsForContabResults.First().AreaDatosID,
                    empresaID = docResult.ItartsForContabResults.First().AreadatosEmpresaID,
                    documentID = docResult.Id,
                    terceroID = docResult.TerceroID1,
                    ccostoID = docResult.CcostoID,
                    cuentaID = ctaBalanceoInterad,
                    debito = 0,
                    credito = totaldto,
                    detalle = "Intersegmento destino"
                };

                db.itcontab.Add(toContraPartInter);
            }

            //Cierra o completa las cuentas de balance del TT1
            var comps = db.ChangeTracker.Entries<itcontab>().Where(T => T.State == EntityState.Added).Select(t => t.Entity).ToList();

            numItem = 1;
            totalItems = comps.Count();
            foreach (var c in comps)
            {
                //Llena el tercero si no han sido asignado
                if (string.IsNullOrEmpty(c.terceroID))
                    c.terceroID = docResult.TerceroID1;
                //Llena el centro de costo si no han sido asignado
                if (string.IsNullOrEmpty(c.ccostoID))
                    c.ccostoID = docResult.CcostoID;
                numItem += 1;
            }

            //Marca el documento como imputado
            contabUtil.MarcarDocComoImputado(db, docResult.Id, true);
            //Elimina la anterior imputacion automática
            contabUtil.EliminarImputacionAuto(db, docResult.Id);

            unitOfWork.BulkSaveChanges(false);

            // Equal sums are recalculated after the lines are saved, and then the tracked
            // document, if any, is reloaded to pick up the stored values.
            contabUtil.CalcularSumasIguales(db, docResult.Id);
            // Refresca la ec_documento.

            var d = db.documento.Local.SingleOrDefault(t => t.id == docResult.Id);
            if (d != null)
            {
                db.Entry(d).Reload();
            }

            // Only a unit of work this method created is disposed, and both its context and the
            // unit of work itself are released here.
            if (UoWex == null)
            {
                db.Dispose();
                unitOfWork.Dispose();
            }

            return true;
        }
    }
}
