/*
 * Builds and saves the automatic accounting entries for one sales document or credit note. It
 * loads the document with its items and tax data, checks each item's account setup, and appends
 * debit and credit lines to one shared itcontab list in a fixed order: the contabUtil helper
 * calls, estimated redemption cost, sales income, bonus income, global discount, VAT, withholdings
 * and other taxes. For NotaCredito and NotaCreditoProveedor the sides of nearly every posting are
 * swapped relative to an invoice. Every line then gets document-level defaults and is added to the
 * data context, and the contabUtil finishing calls run around a single bulk save. A unit of work
 * passed in by the caller is reused and left open; one created here from the delegate is disposed
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Core.Utils;
using ERP.Entities;
using ERP.Entities.Results.Taxes;
using ERP.Constants;
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    internal partial class ImpuFaventa
    {
        /// <summary>
        /// Metodo para imputar un documento de Factuprog
        /// </summary>
        public static bool Imputar(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // The caller's unit of work is used when one is given, so the whole imputation runs on
            // the caller's context. This choice also decides ownership: only a unit of work
            // created here from the delegate is disposed in the final block.
            UnitOfWorkEF uow = UoWex == null ? delegateCreateUoW.Invoke() : UoWex;
            var dc = uow.DC;
            // The three settings objects are built on the same unit of work and read throughout
            // the method. The sales settings supply fallback accounts and document types, and the
            // fiscal settings decide the autoretention and auto-ICA lines.
            AccountingCompanySettings accountingCompanySettings = new AccountingCompanySettings(uow);
            FiscalSettings parametrosFiscales = new FiscalSettings(uow);
            SalesCompanySettings salesCompanySettings = new SalesCompanySettings(uow);

            //Cargar los parametros           
            List<string> parametrosFideliza = new List<string>() { ParametersCodes.ConfiguracionContableProgramaFidelizacion };
            // Local searches only entities already tracked by this context and sends no database
            // query. SingleOrDefault throws if more than one tracked row has this id. When no row
            // is found, the loyalty setting is simply not loaded from the parameter.
            var paramContFideliza = dc.paramconfig.Local.Where(t => t.id == ParametersCodes.ConfiguracionContableProgramaFidelizacion).SingleOrDefault();
            if (paramContFideliza != null) //Si viene nulo sería de version vieja de factuprog
                accountingCompanySettings.ConfiguracionContableProgramaFidelizacion.Load(paramContFideliza.valor);
            #region empresa

            // Single throws unless the company query returns exactly one row. Only three flags are
            // projected; autorete and perjuridica later decide whether the inverse withholding and
            // inverse CREE lines are added.
            var empresa_q = uow.EmpresaRepo.GetEmpresaQueryable().Select(emp => new { emp.inveperio, emp.perjuridica, emp.autorete }).Single();

            #endregion empresa
            
            bool inveperio = empresa_q.inveperio;
            bool inveauto = false;

            List<SalesAccountingConfigurationByLoyaltyProgram> SalesAccountingConfigurationsByLoyaltyPrograms = new List<SalesAccountingConfigurationByLoyaltyProgram>();
            // A null or empty setting leaves the list empty and skips deserialization, which would
            // otherwise receive no usable JSON.
            if (!string.IsNullOrEmpty(accountingCompanySettings.ConfiguracionContableProgramaFidelizacion.Value))                 
                SalesAccountingConfigurationsByLoyaltyPrograms = JsonSerialization.Deserialize<List<SalesAccountingConfigurationByLoyaltyProgram>>(accountingCompanySettings.ConfiguracionContableProgramaFidelizacion.Value);            

            // This is the single accumulator. Every helper call and block below appends to this
            // list, and the lines reach the data context only in the defaults loop near the end.
            var itcontabs = new List<itcontab>();

            #region 2. Datos de la factura y de imputación

            // The repository result carries the items, account groups, tax totals and
            // related-document data that every block below reads. A null result means no document
            // with that id, and the method throws before any line is built.
            var docResult = uow.DocumentoRepo.GetDocumentForContabResult(documentoID);
            if (docResult == null)
            {
                throw new ApplicationException("No se encontró el documento");
            }

            
            // When a parent third party is set, it replaces the document's own third party on
            // every line, because the defaults loop applies this value. Example: Tercero1PadreID
            // "P1" and TerceroID1 "T1" give "P1"; an empty parent gives "T1".
            var terceroID = !string.IsNullOrEmpty(docResult.Tercero1PadreID) ? docResult.Tercero1PadreID : docResult.TerceroID1;
            ///para usar en el caso del iva de facturas
            string nit = uow.EmpresaRepo.GetEmpresaQueryable().Single().nit;
            
            #endregion

            // claseComp decides the side of almost every line built below. NotaCredito and
            // NotaCreditoProveedor post each amount on the opposite side from an invoice.
            var claseComp = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;


            #region 10. Crear las filas contables


            if (!inveauto)
            {
                // Gift invoices in the Redepunto state skip this helper. They also skip the
                // income, bonus and global discount blocks and the CREE lines further down.
                if (!(docResult.Estado == (int)DocumentoEstado.Redepunto && docResult.EsFacturaObsequio))
                {
                    // The shared list is passed in, so anything the helper appends comes before
                    // every line built later in this method.
                    contabUtil.ImputarFormaPagoOld(itcontabs, docResult, salesCompanySettings);
                }
            }
            #region detalles
            // This validation pass covers every item before any income or tax line is built. A
            // badly configured item stops the imputation with a message naming its order number
            // and article. The list at that point exists only in memory, so none of its lines are
            // saved.
            foreach (var detail in docResult.ItartsForContabResults)
            {
                #region validaciones
                //si no tiene grupo de imputacion empieza a ser un problema
                var grupcta = detail.GrupoCtasResult;
                // Every item needs an account group, because the income grouping below reads
                // GrupoCtasResult and its rows without a null check.
                if (grupcta == null)
                {
                    throw new ApplicationException($"El artículo '{detail.ArticuloID}' del ítem # '{detail.Orden}', no tiene grupo de cuentas");
                }
                //si hay iva, tiene que tener iva
                contabUtil.ValidaCuentaIngreso(grupcta, detail.TarIvaID, detail.ArticuloID, (decimal)detail.PIva, false);
                // The label only shapes the error messages. INC tariffs are reported as "Impuesto
                // nacional al consumo" and all others as "iva".
                var tipoImp_s = detail.TarIvaEsInc ? "Impuesto nacional al consumo" : "iva";
                if (detail.VrIva != 0)
                {
                    // A nonzero VAT value with a zero rate is contradictory data, so the process
                    // stops instead of posting tax with no rate.
                    if (detail.PIva == 0)
                    {
                        throw new ApplicationException($"El ítem # '{detail.Orden}' con el artículo '{detail.ArticuloID}' tiene un valor de iva diferente de cero, pero su porcentaje de {tipoImp_s} es cero");
                    }
                    
                    ///la cuenta de ventas del iva de devoluciones si aplica
                    if (string.IsNullOrEmpty(detail.CtaIvaVentaID))
                    {
                        throw new ApplicationException($"El ítem # '{detail.Orden}' con el artículo '{detail.ArticuloID}' tiene un iva diferente de cero pero su tarifa de {tipoImp_s} no tiene cuenta para el {tipoImp_s}.");
                    }
                    else if(!detail.TarIvaEsInc & string.IsNullOrEmpty(detail.CtaIvaDevVentaID))
                    {
                        throw new ApplicationException($"El ítem # '{detail.Orden}' con el artículo '{detail.ArticuloID}' tiene un iva diferente de cero pero su tarifa de iva no tiene cuenta para la devolución del iva.");
                    }


                    // The tariff id is checked after both accounts, so a missing sale or return
                    // account is reported first.
                    if (string.IsNullOrEmpty(detail.TarIvaID))
                    {
                        throw new ApplicationException($"No se estableció la tarifa de {tipoImp_s} para el item # '{detail.Orden}' con el articulo '{detail.NomArticulo}'. No se realizará la imputación del documento.");
                    }
                }
                // Items with a consumption tax value must also have the impoconsumo account
                // present in their account group.
                if (detail.VrIco != 0)
                {
                    contabUtil.ValidaCuentaImpoconsumo(detail.GrupoCtasResult, detail.ArticuloID);
                }

                #endregion
            }
            #endregion detalles

            //si es remision ya se contabilizo, y si es despacho remision otra vez tambien
            if (!(docResult.Estado == (int)DocumentoEstado.Redepunto || docResult.EstadoFactuProg == (int)DocumentoEstado.Factrem_38))
            {               
                // The helper is asked for the InventarioMasCostoVentas mode. It is skipped when
                // the document is in the Redepunto state or its FactuProg state is Factrem_38, so
                // those documents get no inventory or cost lines from it.
                contabUtil.GenerarImpuInvenCostoVenta(itcontabs, docResult, contabUtil.TipoImpuCosteoEnum.InventarioMasCostoVentas, salesCompanySettings);
            }

            #region costo de venta estimado de las facturas de redencion a programa de fidelidad
            // Factrem_38 documents post an estimated cost pair here instead of the inventory and
            // cost helper that was skipped above.
            if (docResult.EstadoFactuProg == (int)DocumentoEstado.Factrem_38)
            {
                // Both accounts are checked before the amount, so missing setup fails even when
                // the estimated total turns out to be zero.
                var ctaCosto = salesCompanySettings.FactuProgCostoVentaEstimadoCuentaID.Value;
                var ctaCostoContrapartida = salesCompanySettings.FactuProgCostoVentaEstimadoContrapCuentaID.Value;
                if (string.IsNullOrEmpty(ctaCosto))
                {
                    throw new ArgumentNullException("FactuProgCostoVentaEstimadoContrapCuentaID", $"No se ha especificado una cuenta contable para contabilizar el costo de venta estimado para facturacion de redencion a programas");
                }
                if (string.IsNullOrEmpty(ctaCostoContrapartida))
                {
                    throw new ArgumentNullException("FactuProgCostoVentaEstimadoContrapCuentaID", $"No se ha especificado una cuenta contable de contrapartida para contabilizar el costo de venta estimado para facturacion de redencion a programas");
                }
                // A missing VrValor1 counts as zero. Example: items with 300, null and 200 give a
                // total of 500.
                var costoEstimadoFactuprogTotal = docResult.ItartsForContabResults.Sum(t => t.VrValor1.GetValueOrDefault());
                if (costoEstimadoFactuprogTotal != 0)
                {
                    // A positive total debits the cost account and credits the contra account for
                    // the same amount. A negative total swaps the sides using the absolute value,
                    // so the pair always nets to zero. Example: 500 gives a debit of 500 to cost
                    // and a credit of 500 to the contra account.
                    itcontab itCto = new itcontab() { cuentaID = ctaCosto, debito = costoEstimadoFactuprogTotal > 0 ? costoEstimadoFactuprogTotal : 0, credito = costoEstimadoFactuprogTotal < 0 ? Math.Abs(costoEstimadoFactuprogTotal) : 0, detalle="Costo de venta estimado prefactura facturada" };                    
                    itcontabs.Add(itCto);
                    itcontab itCtoMes = new itcontab() { cuentaID = ctaCostoContrapartida, debito = costoEstimadoFactuprogTotal < 0 ? Math.Abs(costoEstimadoFactuprogTotal) : 0, credito = costoEstimadoFactuprogTotal > 0 ? costoEstimadoFactuprogTotal : 0, detalle= "Costo de venta estimado contrapartida" };
                    itcontabs.Add(itCtoMes);                    
                }
            }
            #endregion

            #region impoconsumo

            if (!inveauto)
            {
                // This helper runs for every document, including gift redemption invoices, which
                // the income block that follows excludes.
                contabUtil.ImputarImpoconsumoOld(docResult, itcontabs);
            }
            #endregion

            //Por cada item
            if (!inveauto)
            {
                if (!(docResult.Estado == (int)DocumentoEstado.Redepunto && docResult.EsFacturaObsequio))
                {

                    #region ventas
                    // preRes flattens the income and return account rows of every item's group and
                    // removes duplicates by the five-field key. A group shared by several items
                    // therefore appears once, and the joins below match each item to each distinct
                    // row only once instead of multiplying its total.
                    var preRes = docResult.ItartsForContabResults
                        .SelectMany(t => t.GrupoCtasResult.CtasIngreDevResults, (t, cingv) => new { t, cingv })
                        .GroupBy(a => new { a.cingv.Id, a.cingv.TarIvaID, a.cingv.GrupoCtasID, a.cingv.CtaIngreID, a.cingv.CtaDevVenID }, a => a.cingv)
                        .Select(Group => new { Group.Key.Id, Group.Key.TarIvaID, Group.Key.GrupoCtasID, Group.Key.CtaIngreID, Group.Key.CtaDevVenID })
                        .ToList();

                    //a una primera agrupacion basada en 'resultado', se le agrega la agrupacion basada en compleatar manualmente los strings, y realizando una lógica
                    //similar a la acumulativa T-SQL. se parte de la premisa de: "Cuento cuentas de devolución y venta que compartan el mismo TarIvaID y hereden alguna cualidad
                    //de GrupoCtasID ó GrupoCtasID_0(en caso de ser la primera agrupación)
                    var totalesPorCuenta = docResult.ItartsForContabResults
                        .Select(it => new { it, grupcta = it.GrupoCtasResult })
                        .GroupJoin(preRes.Where(p => p.TarIvaID == null), a => a.grupcta.id, ctaingredev0 => ctaingredev0.GrupoCtasID, (a, GroupCtaIngredev0) => new { a, GroupCtaIngredev0 })
                        .SelectMany(t => t.GroupCtaIngredev0.DefaultIfEmpty(), (a, DiosCtaIngreDev0) => new { a, DiosCtaIngreDev0 })
                        .GroupJoin(preRes, a => new { GrupoCtasID = a.a.a.grupcta.id, a.a.a.it.TarIvaID }, octaingredev1 => new { octaingredev1.GrupoCtasID, octaingredev1.TarIvaID }, (a, GroupCtaIngredev1) => new { a, GroupCtaIngredev1 })
                        .SelectMany(t => t.GroupCtaIngredev1.DefaultIfEmpty(), (a, DiosCtaIngreDev1) => new { a, DiosCtaIngreDev1 })
                        .GroupBy(Agrupa => new
                        {
                            ccostoiditem = Agrupa.a.a.a.a.it.CcostoIDItem,
                            ctaingre1ID = Agrupa.DiosCtaIngreDev1 == null ? null : Agrupa.DiosCtaIngreDev1.CtaIngreID,
                            ctaingre0ID = Agrupa.a.a.DiosCtaIngreDev0 == null ? null : Agrupa.a.a.DiosCtaIngreDev0.CtaIngreID,
                            ctaingrevenExID = Agrupa.a.a.a.a.grupcta.CtaIngreVenExID,
                            ctadevven1ID = Agrupa.DiosCtaIngreDev1 == null ? null : Agrupa.DiosCtaIngreDev1.CtaDevVenID,
                            ctadevven0ID = Agrupa.a.a.DiosCtaIngreDev0 == null ? null : Agrupa.a.a.DiosCtaIngreDev0.CtaDevVenID,
                            ctadevvenExID = Agrupa.a.a.a.a.grupcta.CtaDevVenExID
                        }, a => new { a.a.a.a.a.it, a.a.a.a.a.grupcta, octaingredev0 = a.a.a.DiosCtaIngreDev0, octaingredev1 = a.DiosCtaIngreDev1 })
                        .Select(Agrupa => new { Agrupa.Key.ccostoiditem, ctaingreID = Agrupa.Key.ctaingre1ID ?? Agrupa.Key.ctaingre0ID, ctadevvenID = Agrupa.Key.ctadevven1ID ?? Agrupa.Key.ctadevven0ID, Agrupa.Key.ctaingrevenExID, Agrupa.Key.ctadevvenExID, sumVrTotal = Agrupa.Sum(t => t.it.VrTotal) });

                    // For credit notes this setting is compared with the related document's type;
                    // for invoices it is compared with the document's own type. On a match, the
                    // configured general cash-payment income account replaces the model account.
                    string tipodocapfacturarremisiondespachovalores = salesCompanySettings.TipodocParaFacturarRemisionDespachoValores.Value;

                    // Each row comes from two left joins per item: one to the group's generic
                    // rows, whose TarIvaID is null, and one to the rows for the group and the
                    // item's own TarIvaID. Rows are grouped by item cost centre and the accounts
                    // found, the rate-specific account wins over the generic one, and VrTotal is
                    // summed. Example: group G has generic income A and return B, and for rate
                    // "19" income C and return D. An item at rate 19 posts to C, while an item at
                    // rate 5 falls back to A.
                    foreach (var t_it_grupcta in totalesPorCuenta.ToList())
                    {
                        // A zero total posts nothing, so a grouping whose items cancel each other
                        // out leaves no line.
                        if (t_it_grupcta.sumVrTotal != 0)
                        {
                            itcontab mp3_itcontab = new itcontab();
                            // Credit notes post to a sales return account. Only invoices reach the
                            // else branch and its income accounts.
                            if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                            {
                                var ctaDevVenID_pre = t_it_grupcta.ctadevvenID;

                                // Account priority for credit notes: first the configured
                                // cash-payment account when the related document type matches,
                                // then the model return account when the document type applies no
                                // exchange rate, and otherwise the foreign return account.
                                if (!string.IsNullOrEmpty(tipodocapfacturarremisiondespachovalores) && docResult.DocRela1Tipo == tipodocapfacturarremisiondespachovalores)
                                {
                                    ctaDevVenID_pre = salesCompanySettings.FactuRedePuntosIngresoGeneralPagoDineroCuentaID.Value;
                                    if (string.IsNullOrEmpty(ctaDevVenID_pre))
                                    {
                                        throw new ApplicationException("No se especificó la cuenta para ingresos generales para pago en dinero. Vaya a la configuración del submódulo y agreguela");
                                    }
                                }
                                else if (!docResult.TipodocAplicaTasaCambio)
                                {
                                    // On this path ctaDevVenID_pre already holds the model
                                    // account, so only its presence is checked before it is used.
                                    if (string.IsNullOrEmpty(t_it_grupcta.ctadevvenID))
                                    {
                                        throw new ApplicationException($"No se especificó la cuenta para devolución en ventas en el modelo de contabilización. Verifique el modelo de contabilización que tenga las cuentas asociadas por tarifa de iva y que allí esté incluída la tarifa de iva de los artículos de esta transacción.");
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(t_it_grupcta.ctadevvenExID))
                                    {
                                        throw new ApplicationException($"No se especificó la cuenta para devolución en ventas extranjeras en el modelo de contabilización. Verifique el modelo de contabilización que tenga las cuentas de ingreso y devolución del extranjero.");
                                    }
                                    else
                                    {
                                        ctaDevVenID_pre = t_it_grupcta.ctadevvenExID;
                                    }
                                }

                                mp3_itcontab.cuentaID = ctaDevVenID_pre;
                                // Example: a credit-note total of 1000 debits 1000 to the return
                                // account, while a total of -250 credits 250.
                                mp3_itcontab.debito = t_it_grupcta.sumVrTotal > 0 ? t_it_grupcta.sumVrTotal : 0;
                                mp3_itcontab.credito = t_it_grupcta.sumVrTotal < 0 ? Math.Abs(t_it_grupcta.sumVrTotal) : 0;
                            }
                            else
                            {
                                // Invoices follow the same priority with income accounts, but
                                // compare docResult.Tipo rather than the related document's type.
                                var ctaIngreID_pre = t_it_grupcta.ctaingreID;

                                if (!string.IsNullOrEmpty(tipodocapfacturarremisiondespachovalores) && docResult.Tipo == tipodocapfacturarremisiondespachovalores)
                                {
                                    ctaIngreID_pre = salesCompanySettings.FactuRedePuntosIngresoGeneralPagoDineroCuentaID.Value;
                                    if (string.IsNullOrEmpty(ctaIngreID_pre))
                                    {
                                        throw new ApplicationException("No se especificó la cuenta para ingresos generales para pago en dinero. Vaya a la configuración del submódulo y agreguela");
                                    }
                                }
                                else if (!docResult.TipodocAplicaTasaCambio)
                                {
                                    if (string.IsNullOrEmpty(t_it_grupcta.ctaingreID))
                                    {
                                        throw new ApplicationException($"No se especificó la cuenta para ingresos  en ventas en el modelo de contabilización. Verifique el modelo de contabilización que tenga las cuentas asociadas por tarifa de iva y que allí esté incluída la tarifa de iva de los artículos de esta transacción.");
                                    }
                                } 
                                else
                                {
                                    if (string.IsNullOrEmpty(t_it_grupcta.ctaingrevenExID))
                                    {
                                        throw new ApplicationException($"No se especificó la cuenta para ingresos en ventas extranjeras en el modelo de contabilización.");
                                    }
                                    else
                                    {
                                        ctaIngreID_pre = t_it_grupcta.ctaingrevenExID;
                                    }
                                }

                                mp3_itcontab.cuentaID = ctaIngreID_pre;
                                // Income goes on the credit side. Example: 1000 credits 1000 to
                                // the income account, while -250 debits 250.
                                mp3_itcontab.debito = t_it_grupcta.sumVrTotal < 0 ? Math.Abs(t_it_grupcta.sumVrTotal) : 0;
                                mp3_itcontab.credito = t_it_grupcta.sumVrTotal > 0 ? t_it_grupcta.sumVrTotal : 0;
                            }
                            // The item cost centre carried in the grouping key is used first; the
                            // document cost centre fills it in when empty.
                            mp3_itcontab.ccostoID = t_it_grupcta.ccostoiditem;
                            if (string.IsNullOrEmpty(mp3_itcontab.ccostoID))
                                mp3_itcontab.ccostoID = docResult.CcostoID;

                            itcontabs.Add(mp3_itcontab);
                        }
                    }
                    #endregion ventas

                    #region IB-Valor-Agregado
                    // Only documents with a positive VrIngresoRedePunto that are not in the
                    // Factrem_38 state post here. The amount posted is VrBono, not
                    // VrIngresoRedePunto.
                    if (docResult.VrIngresoRedePunto > 0 && docResult.EstadoFactuProg != (int)DocumentoEstado.Factrem_38)
                    {
                        decimal diferencial = 0;

                        diferencial = docResult.VrBono;
                        if (diferencial != 0)
                        {
                            // The income account is read only when there is a nonzero bonus, so
                            // missing setup fails only when a line is actually needed.
                            var ctaIngreso = salesCompanySettings.FactuRedePuntosIngresoCuentaID.Value;

                            if (string.IsNullOrEmpty(ctaIngreso))
                            {
                                throw new ArgumentNullException("FactuRedePuntosIngresoCuentaID", $"No se ha especificado una cuenta contable para contabilizar el ingreso por facturacion redencion puntos obsequios");
                            }

                            //obsequio como item
                            itcontab itIngreso = new itcontab() { cuentaID = ctaIngreso, debito = diferencial < 0 ? Math.Abs(diferencial) : 0, credito = diferencial > 0 ? diferencial : 0, detalle= "Ingreso diferencial por facturacion redencion puntos obsequios" };
                            itcontabs.Add(itIngreso);
                        }
                    }
                    #endregion

                    //descuento global
                    if (docResult.VrDtoGlobal != 0)
                    {
                        // When AplicarProductosBonificadosComoObsequio is on, no global discount
                        // line is posted even if the discount is nonzero.
                        if (!salesCompanySettings.AplicarProductosBonificadosComoObsequio.Value)
                        {
                            itcontab itDescGlobal= new itcontab();
                            // The first account of the DescuentoGlobal type is used. When none
                            // exists, FirstOrDefault gives null, and the check below stops the
                            // process.
                            var ctaDescuentoGlobal = uow.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.DescuentoGlobal).FirstOrDefault();

                            if (String.IsNullOrEmpty(ctaDescuentoGlobal))
                            {
                                throw new ArgumentNullException("CuentaDescuentoGlobal", $"No se especificó una cuenta de descuento global para la empresa, en parametros de cuentas");
                            }

                            // A positive discount is debited on credit notes and credited on
                            // invoices. Example: an invoice discount of 50 credits 50, while -50
                            // debits 50.
                            if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                            {
                                itDescGlobal.cuentaID = ctaDescuentoGlobal;
                                itDescGlobal.debito = docResult.VrDtoGlobal > 0 ? docResult.VrDtoGlobal : 0;
                                itDescGlobal.credito = docResult.VrDtoGlobal < 0 ? Math.Abs(docResult.VrDtoGlobal) : 0;
                            }
                            else
                            {
                                itDescGlobal.cuentaID = ctaDescuentoGlobal;
                                itDescGlobal.debito = docResult.VrDtoGlobal < 0 ? Math.Abs(docResult.VrDtoGlobal) : 0;
                                itDescGlobal.credito = docResult.VrDtoGlobal > 0 ? docResult.VrDtoGlobal : 0;
                            }

                            itDescGlobal.detalle= "Descuento global";

                            // The line was just created and has no cost centre, so the document
                            // cost centre is always applied here.
                            if (string.IsNullOrEmpty(itDescGlobal.ccostoID))
                                itDescGlobal.ccostoID = docResult.CcostoID;

                            itcontabs.Add(itDescGlobal);
                        }

                    }
                }
            }

            if (!inveauto)
            {
                #region iva
               
                        // VAT lines are grouped by tariff, rate, the four VAT accounts, the
                        // assumed flag and the INC flag. Each group sums the item VrTotal as its
                        // base and VrIva as its amount. Items with the same tariff but different
                        // account sets therefore produce separate lines.
                        var preGroupCTaIvaventa = docResult.ItartsForContabResults                        
                        .GroupBy(it => new { tarivaID = it.TarIvaID, piva = it.PIva, it.CtaIvaVentaID, it.CtaIvaRedencionID, it.CtaIvaDevVentaID, it.CtaIvaAsumidoID, it.esIVAAsumido, it.TarIvaEsInc })
                        .Select(g => new { g.Key.tarivaID, g.Key.piva, g.Key.CtaIvaVentaID, g.Key.CtaIvaRedencionID, g.Key.CtaIvaDevVentaID, g.Key.CtaIvaAsumidoID, g.Key.esIVAAsumido, g.Key.TarIvaEsInc, vrTOTALBase = g.Sum(it => it.VrTotal), VrIvaSum = g.Sum(it => it.VrIva)});

                    // This is the same setting the income block read, fetched again because that
                    // variable belongs to the earlier block's scope.
                    string tipodocapfacturarremisiondespachovalores = salesCompanySettings.TipodocParaFacturarRemisionDespachoValores.Value;
                    
                    foreach (var t_it_grupcta in preGroupCTaIvaventa.ToList())
                    {
                        // A group whose VAT sums to zero posts nothing, and that includes its
                        // assumed VAT line.
                        if (t_it_grupcta.VrIvaSum != 0)
                        {
                        itcontab mp2_itcontab = new itcontab();
                        string tipoImp_s = !t_it_grupcta.TarIvaEsInc ? "IVA " : "INC ";
                        
                        // The format drops trailing zeros and adds thousands separators. Example:
                        // 19 gives "IVA 19%", an INC rate of 8 gives "INC 8%", and 5.5 gives "IVA
                        // 5.5%".
                        mp2_itcontab.detalle = $"{tipoImp_s}{t_it_grupcta.piva.ToString("#,0.##")}%";
                                if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                                {
                                    // The return VAT account is the default for credit notes. A
                                    // related-document type match overrides it with the configured
                                    // cash-payment VAT account. Otherwise the Redepunto state
                                    // overrides it with the tariff's redemption VAT account, which
                                    // must then be present.
                                    mp2_itcontab.cuentaID = t_it_grupcta.CtaIvaDevVentaID;
                                    if (!string.IsNullOrEmpty(tipodocapfacturarremisiondespachovalores) && docResult.DocRela1Tipo == tipodocapfacturarremisiondespachovalores)
                                    {
                                        mp2_itcontab.cuentaID = salesCompanySettings.FactuRedePuntosIvaGeneralPagoDineroCuentaID.Value;
                                        if (string.IsNullOrEmpty(mp2_itcontab.cuentaID))
                                        {
                                            throw new ApplicationException("No se especificó la cuenta para el iva tarifa general para facturacion pagada en dinero. Vaya a la configuración del submódulo y agreguela");
                                        }
                                    }else if(docResult.Estado == (int)DocumentoEstado.Redepunto)
                                    {
                                        if (string.IsNullOrEmpty(t_it_grupcta.CtaIvaRedencionID))
                                        {
                                            throw new ApplicationException($"No se especificó la cuenta de iva generado para redenciones en la tariva de IVA del articulo");
                                        }
                                        else
                                        {
                                            mp2_itcontab.cuentaID = t_it_grupcta.CtaIvaRedencionID;
                                        }
                                    }
                                    // Credit-note VAT goes to the debit side when positive.
                                    // Example: 190 debits 190, while -190 credits 190.
                                    mp2_itcontab.debito = t_it_grupcta.VrIvaSum > 0 ? t_it_grupcta.VrIvaSum : 0;
                                    mp2_itcontab.credito = t_it_grupcta.VrIvaSum < 0 ? Math.Abs(t_it_grupcta.VrIvaSum) : 0;
                                }
                                else
                                {
                                    // Invoices use the same override order as credit notes,
                                    // starting from the sale VAT account and comparing the
                                    // document's own type.
                                    mp2_itcontab.cuentaID = t_it_grupcta.CtaIvaVentaID;
                                    if (!string.IsNullOrEmpty(tipodocapfacturarremisiondespachovalores) && docResult.Tipo == tipodocapfacturarremisiondespachovalores)
                                    {
                                        mp2_itcontab.cuentaID = salesCompanySettings.FactuRedePuntosIvaGeneralPagoDineroCuentaID.Value;
                                        if (string.IsNullOrEmpty(mp2_itcontab.cuentaID))
                                        {
                                            throw new ApplicationException("No se especificó la cuenta para el iva tarifa general para facturacion pagada en dinero. Vaya a la configuración del submódulo y agreguela");
                                        }
                                    }
                                    else if(docResult.Estado == (int)DocumentoEstado.Redepunto)
                                    {
                                        if (string.IsNullOrEmpty(t_it_grupcta.CtaIvaRedencionID))
                                        {
                                            throw new ApplicationException($"No se especificó la cuenta de iva generado para redenciones en la tariva de IVA del articulo");
                                        }
                                        else
                                        {
                                            mp2_itcontab.cuentaID = t_it_grupcta.CtaIvaRedencionID;
                                        }
                                    }
                                    // Invoice VAT is credited when positive. Example: 190 credits
                                    // 190.
                                    mp2_itcontab.debito = t_it_grupcta.VrIvaSum < 0 ? Math.Abs(t_it_grupcta.VrIvaSum) : 0;
                                    mp2_itcontab.credito = t_it_grupcta.VrIvaSum > 0 ? t_it_grupcta.VrIvaSum : 0;
                                }

                                // The base is the summed item totals of this VAT group, not the
                                // document subtotal.
                                mp2_itcontab.@base = t_it_grupcta.vrTOTALBase;
                                mp2_itcontab.terceroID = terceroID;
                                itcontabs.Add(mp2_itcontab);

                                // Assumed VAT adds a second line with the same amount on the
                                // opposite side of the main VAT line. The terceroID of that line
                                // is set to the company's nit. The loop at the end of the method
                                // keeps this value and sets the document's third party on the
                                // other lines.
                                if (docResult.TipodocAplicaIvaAsumido || t_it_grupcta.esIVAAsumido)
                                {
                                    // An assumed line is required when either the document type or
                                    // the item group flags assumed VAT. Without an account for it,
                                    // the process stops.
                                    if (string.IsNullOrEmpty(t_it_grupcta.CtaIvaAsumidoID))
                                    {
                                        throw new Exception("No se estableció una tarifa de iva asumido en tarifas de IVA para este documento que se esta contabilizando. Vaya a catálogos/Impuestos/Tarifas de IVA, y llene el Iva asumido en la respectiva tarifa de IVA.");
                                    }

                                itcontab mp2_itcontab_asumido = new itcontab();

                                    mp2_itcontab_asumido.documentID = docResult.Id;
                                    mp2_itcontab_asumido.auto = true;
                                    // Example: a 19 rate gives "IVA ASUMIDO 19%".
                                    mp2_itcontab_asumido.detalle = $"IVA ASUMIDO {t_it_grupcta.piva.ToString("#,0.##")}%";
                                    mp2_itcontab_asumido.areadatosID = docResult.AreadatosID;
                                    // The document type's cost centre is set here and survives the
                                    // defaults loop when it is non-empty. An empty value falls
                                    // back to the document cost centre there.
                                    mp2_itcontab_asumido.ccostoID = docResult.TipodocCcostoID;
                                    //asignar cuentas

                                    if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                                    {
                                        // In each branch the assumed line sits opposite the main
                                        // VAT line. Example: an invoice with VrIvaSum 190 credits
                                        // 190 to the sale VAT account and debits 190 to the
                                        // assumed account.
                                        mp2_itcontab_asumido.cuentaID = t_it_grupcta.CtaIvaAsumidoID;
                                        mp2_itcontab_asumido.debito = t_it_grupcta.VrIvaSum < 0 ? Math.Abs(t_it_grupcta.VrIvaSum) : 0;
                                        mp2_itcontab_asumido.credito = t_it_grupcta.VrIvaSum > 0 ? t_it_grupcta.VrIvaSum : 0;
                                    }
                                    else
                                    {
                                        mp2_itcontab_asumido.cuentaID = t_it_grupcta.CtaIvaAsumidoID;
                                        mp2_itcontab_asumido.debito = t_it_grupcta.VrIvaSum > 0 ? t_it_grupcta.VrIvaSum : 0;
                                        mp2_itcontab_asumido.credito = t_it_grupcta.VrIvaSum < 0 ? Math.Abs(t_it_grupcta.VrIvaSum) : 0;
                                    }

                                    mp2_itcontab_asumido.@base = t_it_grupcta.vrTOTALBase;
                                    mp2_itcontab_asumido.terceroID = nit;
                                    itcontabs.Add(mp2_itcontab_asumido);
                                }
                            }
                    }
                #endregion

                // The document-level withholding is used only when the document has no item-level
                // withholdings. Otherwise only the item-level rows are posted, so the same
                // withholding is not taken from both sources.
                var autorretenciones = new List<DocumentImptoTareteResult>();
                if (docResult.ImptoTarResult.VrRetef > 0 && !docResult.ItImptoReteResults.Any())
                {
                    autorretenciones.Add(docResult.ImptoTarResult);
                }


                // When there are no item-level rows, AddRange adds nothing and the list holds at
                // most the document-level entry.
                autorretenciones.AddRange(docResult.ItImptoReteResults);


                foreach (var autoret in autorretenciones)
                {
                    // Zero or negative amounts skip the whole block, including the autoretention
                    // and assumed withholding lines for that entry.
                    if (autoret.VrRetef > 0)
                    {
                        #region Cargar las retenciones de renta, iva ica y timbre 

                        // A positive amount with no tariff id stops the process before any line
                        // for this entry is built.
                        if (string.IsNullOrEmpty(autoret.TareteID))
                        {
                            throw new Exception("No se estableció una tarifa de retención para el documento que se esta contabilizando.");
                        }

                        itcontab mp4_itcontab = new itcontab();
                        // When the percentage is unset, the null-conditional call yields null and
                        // the label reads "RETEFTE %".
                        mp4_itcontab.detalle = $"RETEFTE {autoret.TaretePorcent?.ToString("#,0.##")}%";
                        mp4_itcontab.cuentaID = autoret.TareteCuentaID;

                        // Credit notes credit the withholding and invoices debit it. Example: an
                        // invoice withholding of 100 debits 100.
                        if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                        {
                            mp4_itcontab.debito = 0;
                            mp4_itcontab.credito = autoret.VrRetef;
                        }
                        else
                        {
                            mp4_itcontab.debito = autoret.VrRetef;
                            mp4_itcontab.credito = 0;
                        }

                        mp4_itcontab.@base = autoret.TareteVrBaseImponible;
                        itcontabs.Add(mp4_itcontab);

                        #region autoretencion
                        // True only when the AutoRetenerEnVentaRegSimple setting is on, the
                        // company is not itself in the simple regime, and the third party is
                        // flagged as simple regime. A null flag counts as false.
                        bool autoRetEnInvEnabled = parametrosFiscales.AutoRetenerEnVentaRegSimple.Value && !parametrosFiscales.RegimenSimpleTributacion.Value && (docResult.TerRegimenSimpleTributacion ?? false);

                        if (empresa_q.autorete || autoRetEnInvEnabled)
                        {
                            // Account priority: first the withholding's own inverse account, then
                            // a lookup. In autoRetEnInvEnabled mode the lookup uses the tarete
                            // with the configured code; otherwise it uses the company's
                            // reteftepagar tariff.
                            var ctatareteinversa = autoret.TareteCuentaInversaID;
                            if (string.IsNullOrEmpty(ctatareteinversa))
                            {
                                var tabletarete = autoRetEnInvEnabled ?
                                dc.tarete.FirstOrDefault(t => t.codigo == parametrosFiscales.ReteFteAutoAplicadaVenta.Value)
                                :
                                uow.EmpresaRepo.GetEmpresaQueryable().Select(emp => emp.reteftepagar).SingleOrDefault();
                                // Either lookup returning null stops the process, because the
                                // inverse line would otherwise have no account.
                                if (tabletarete == null)
                                {
                                    throw new ApplicationException("No se encontró la tarifa de RETEFUENTE por pagar en la configuración fiscal de la empresa para la autoretención");

                                }
                                ctatareteinversa = tabletarete.cuentaID;
                            }


                            itcontab itAutoret = new itcontab();
                            itAutoret.detalle = $"A.RETEFUENTE {autoret.TaretePorcent?.ToString("#,0.##")}%";
                            itAutoret.cuentaID = ctatareteinversa;
                            // The autoretention line takes the opposite side of the withholding
                            // line for the same amount. Example: an invoice withholding of 100
                            // debits 100 to the withholding account and credits 100 to the inverse
                            // account.
                            if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                            {
                                itAutoret.debito = autoret.VrRetef;
                                itAutoret.credito = 0;
                            }
                            else
                            {
                                itAutoret.debito = 0;
                                itAutoret.credito = autoret.VrRetef;
                            }

                            itAutoret.@base = autoret.TareteVrBaseImponible;
                            itcontabs.Add(itAutoret);
                        }
                        #endregion
                        #region reteftefuente asumida
                            // When the document type assumes withholding, this runs once per
                            // posted withholding entry. It uses the same side as the autoretention
                            // line, but its base is the document subtotal rather than the tariff
                            // base.
                            if (docResult.TipodocReteFuenteAsumida )
                            {
                                // The first account of the retained-withholding type is used; a
                                // missing account stops the process.
                                var ctaReteASumida = uow.CuentaRepo.GetCtasPorTipo(TipoCuentaEnum.ReteciónAsumida).FirstOrDefault();
                                if (string.IsNullOrEmpty(ctaReteASumida))
                                {
                                    throw new Exception("No se estableció una cuenta para retencion asumida en obsequios");
                                }

                                itcontab itReteAsumida = new itcontab();
                                itReteAsumida.detalle = $"RETEFTE ASUMIDA OBSEQUIOS {autoret.TaretePorcent?.ToString("#,0.##")}%";
                                itReteAsumida.cuentaID = ctaReteASumida;
                                if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                                {
                                    itReteAsumida.debito = autoret.VrRetef;
                                    itReteAsumida.credito = 0;
                                }
                                else
                                {
                                    itReteAsumida.debito = 0;
                                    itReteAsumida.credito = autoret.VrRetef;
                                }

                                itReteAsumida.@base = docResult.VrSubtotal;
                                itcontabs.Add(itReteAsumida);
                            }
                        #endregion

                        #endregion

                    }

                }

                // Gift invoices in the Redepunto state skip the CREE lines, matching the earlier
                // income and payment exclusions.
                if (!(docResult.Estado == (int)DocumentoEstado.Redepunto && docResult.EsFacturaObsequio))
                {

                    #region reteCree
                    if (docResult.ImptoTarResult.VrReteCree > 0)
                    {
                        // A positive CREE value needs a tariff id, or the process stops before
                        // posting.
                        if (string.IsNullOrEmpty(docResult.ImptoTarResult.TareteCreeID))
                        {
                            throw new Exception("No se estableció una tarifa de RETE-CREE para el documento que se esta contabilizando.");
                        }

                        itcontab mp5_itcontab = new itcontab();

                        mp5_itcontab.detalle = $"RTE RENTA ESPC {docResult.ImptoTarResult.TareteCreePorcent?.ToString("#,0.##")}%";

                        mp5_itcontab.cuentaID = docResult.ImptoTarResult.TareteCREEcuentaID;
                        // The main CREE line follows the same sides as the income withholding,
                        // with the document subtotal as its base.
                        if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                        {
                            mp5_itcontab.debito = 0;
                            mp5_itcontab.credito = docResult.ImptoTarResult.VrReteCree;
                        }
                        else
                        {
                            mp5_itcontab.debito = docResult.ImptoTarResult.VrReteCree;
                            mp5_itcontab.credito = 0;
                        }

                        mp5_itcontab.@base = docResult.VrSubtotal;
                        itcontabs.Add(mp5_itcontab);

                        // The inverse CREE line is added only for companies with perjuridica set
                        // and only when the document carries a CREE percentage.
                        if (empresa_q.perjuridica && docResult.ImptoTarResult.TareteCreePorcent.HasValue)
                        {
                            // The query matches tariffs with the same percentage and the class and
                            // type codes it filters on. Only the account and percentage are
                            // loaded.
                            var tarifasCree = dc.tarete.Where(tar => tar.claseimpuesto == 5 && tar.tiporetencion == 1 && tar.porcentaje == docResult.ImptoTarResult.TareteCreePorcent).Select(tar => new { tar.cuentaID, tar.porcentaje }).ToList();

                            // Exactly one matching tariff is required. Both zero matches and
                            // duplicate matches stop the process, each with its own message.
                            if (!tarifasCree.Any())
                            {
                                throw new ApplicationException($"No se encontró la tarifa de CREE con el %{ docResult.ImptoTarResult.TareteCreePorcent }  de tipo 'por pagar' para la autoretención");
                            }
                            else if (tarifasCree.Count > 1)
                            {
                                throw new ApplicationException($"Se encontró mas de una tarifa CREE %{ docResult.ImptoTarResult.TareteCreePorcent } de tipo 'por pagar' para la autoretención. Vaya al catalogo de impuestos, y elimine la repetida.");
                            }

                            var tarifaCree = tarifasCree.Single();

                            itcontab r3_otro = new itcontab();
                            r3_otro.detalle = $"A.RTE RENTA ESPC {tarifaCree.porcentaje.ToString("#,0.##")}%";
                            r3_otro.cuentaID = tarifaCree.cuentaID;
                            // The inverse CREE line takes the opposite side of the main CREE line
                            // for the same amount, so the two cancel.
                            if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                            {
                                r3_otro.debito = docResult.ImptoTarResult.VrReteCree;
                                r3_otro.credito = 0;
                            }
                            else
                            {
                                r3_otro.debito = 0;
                                r3_otro.credito = docResult.ImptoTarResult.VrReteCree;
                            }
                            r3_otro.@base = docResult.VrSubtotal;
                            itcontabs.Add(r3_otro);
                        }
                    }
                    #endregion
                }
                #region RETE-IVA

                // RETE-IVA is posted only for a positive value, and a missing tariff id stops the
                // process.
                if (docResult.ImptoTarResult.VrReteI > 0)
                {

                    if (string.IsNullOrEmpty(docResult.ImptoTarResult.Tarete_IvaID))
                    {
                        throw new ApplicationException("No se especificó una tarifa de ReteIva y el documento actual tiene retencion de iva, ");
                    }
                    itcontab mp6_itcontab = new itcontab();


                    mp6_itcontab.detalle = $"RETEIVA {docResult.ImptoTarResult.TareteIVAporcen?.ToString("#,0.##")}%";

                    mp6_itcontab.cuentaID = docResult.ImptoTarResult.TareteIVACuentaID;
                    if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                    {
                        mp6_itcontab.debito = 0;
                        mp6_itcontab.credito = docResult.ImptoTarResult.VrReteI;
                    }
                    else
                    {
                        mp6_itcontab.debito = docResult.ImptoTarResult.VrReteI;
                        mp6_itcontab.credito = 0;
                    }

                    // The base of this line is the document VAT total, unlike the ICA and CREE
                    // lines, which use the subtotal.
                    mp6_itcontab.@base = docResult.ImptoTarResult.VrIva;

                    itcontabs.Add(mp6_itcontab);

                }
                #endregion
                #region RETE-IC

                // Without an ICA tariff id no ICA line is posted at all, even when the amount is
                // positive, and no error is raised.
                if (docResult.ImptoTarResult.VrReteIc > 0 && !string.IsNullOrEmpty(docResult.ImptoTarResult.TaricaID))
                {
                    itcontab mp7_itcontab = new ERP.Entities.itcontab();
                    
                    // The ‰ sign marks an ICA rate expressed per thousand rather than per hundred.
                    mp7_itcontab.detalle = $"RETEICA {docResult.ImptoTarResult.TaricaPorcen?.ToString("#,0.##")}‰";
                    mp7_itcontab.cuentaID = docResult.ImptoTarResult.TaricaCuentaID;
                    if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                    {
                        mp7_itcontab.debito = 0;
                        mp7_itcontab.credito = docResult.ImptoTarResult.VrReteIc;
                    }
                    else
                    {
                        mp7_itcontab.debito = docResult.ImptoTarResult.VrReteIc;
                        mp7_itcontab.credito = 0;
                    }


                    mp7_itcontab.@base = docResult.VrSubtotal;
                    itcontabs.Add(mp7_itcontab);
                }

                #region AutoReteICA
                // The conditions match the autoretention mode: the UsaAutoICA setting is on, the
                // company is not in the simple regime, and the third party is flagged as simple
                // regime, with null counting as false.
                if (parametrosFiscales.UsaAutoICA.Value && !parametrosFiscales.RegimenSimpleTributacion.Value && (docResult.TerRegimenSimpleTributacion ?? false))
                {
                    // The tarica row is found by the code configured in AutoReteICAInversa; when
                    // no row matches, the process stops.
                    var tabla = dc.tarica.FirstOrDefault(t => t.codigo == parametrosFiscales.AutoReteICAInversa.Value);
                    if (tabla == null)
                    {
                        throw new ApplicationException("No se elegido la autorretención ICA en la configuración fiscal de la empresa");
                    }
                    var ctaAutoReteICA = tabla.cuenta.codigo;

                    itcontab itAutoReteIca = new itcontab();                    
                    itAutoReteIca.detalle = $"A.RETEICA {tabla.pica.ToString("#,0.##")}‰";
                    itAutoReteIca.cuentaID = ctaAutoReteICA;
                    // The amount is the document's ICA withholding value, posted opposite to the
                    // RETE-IC line. Example: an invoice RETE-IC of 40 debits 40 there and credits
                    // 40 here.
                    if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                    {
                        itAutoReteIca.debito = docResult.ImptoTarResult.VrReteIc;
                        itAutoReteIca.credito = 0;
                    }
                    else
                    {
                        itAutoReteIca.debito = 0;
                        itAutoReteIca.credito = docResult.ImptoTarResult.VrReteIc;
                    }
                    itAutoReteIca.@base = docResult.VrSubtotal;
                    itcontabs.Add(itAutoReteIca);
                }
                #endregion
                #endregion
                #region sobretasa bomberil
                // The fire surcharge also requires an ICA tariff id. After that, a missing
                // surcharge tariff id stops the process.
                if (docResult.ImptoTarResult.VrBomberil > 0 && !string.IsNullOrEmpty(docResult.ImptoTarResult.TaricaID))
                {
                    #region Validar que se haya establecido una tarifa de Sobretasa bomberil.
                    if (string.IsNullOrEmpty(docResult.ImptoTarResult.TarBombID))
                    {
                        throw new Exception($"No existe una tarifa SOBRETASA BOMBERIL para la tarifa de ICA {docResult.ImptoTarResult.TaricaDetalle} ");
                    }
                    #endregion
                    itcontab mp7_itcontab = new itcontab();
                    
                    mp7_itcontab.detalle = $"SOBRETASA BOMBERIL {docResult.ImptoTarResult.TarBombPorcen?.ToString("#,0.##")}%";
                    mp7_itcontab.cuentaID = docResult.ImptoTarResult.TarbombCuentaID;
                    if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                    {
                        mp7_itcontab.debito = 0;
                        mp7_itcontab.credito = docResult.ImptoTarResult.VrBomberil;
                    }
                    else
                    {
                        mp7_itcontab.debito = docResult.ImptoTarResult.VrBomberil;
                        mp7_itcontab.credito = 0;
                    }

                    // The base of this line is the ICA withholding value, not the subtotal.
                    mp7_itcontab.@base = docResult.ImptoTarResult.VrReteIc;
                    itcontabs.Add(mp7_itcontab);
                }
                #endregion

                #region Impuesto a las bolsas
                // det holds at most one account with its rate. Which account is used depends on
                // whether the document counts bags.
                if (docResult.ImptoTarResult.VrImpBolsa > 0)
                {
                    Dictionary<string, decimal> det = new Dictionary<string, decimal>(1);

                    if (docResult.Bolsas != 0)
                    {
                        // With a bag count, the tariff with code "IBO" must exist. SingleOrDefault
                        // throws when more than one tariff has that code.
                        var bolsasIBOtabla = dc.tarete.Where(t => t.codigo == "IBO").Select(tar => new { tar.cuentaID, tar.porcentaje }).SingleOrDefault();

                        if (bolsasIBOtabla == null)
                        {
                            throw new Exception("No se estableció una tarifa de impuesto [IBO] para el impoconsumo de bolsas. Debe crear una tarifa de impuesto con el código 'IBO' en el Catalogos>Impuestos>Reteciones y otros impuestos");
                        }

                        det.Add(bolsasIBOtabla.cuentaID, bolsasIBOtabla.porcentaje);
                    }
                    else
                    {
                        // Without a bag count, the account comes from the first class-6 tariff
                        // reached through the items' tax groups. When none is found, det stays
                        // empty and no line is posted, with no error.
                        var ivaDocumento = docResult.ItartsForContabResults
                            .Join(dc.grupoimptodetalle, i => i.GrupoImptoID, gd => gd.grupoimptoID, (i, gd) => new { i, gd })
                            .Join(dc.tarete, a => a.gd.imptoimpuestoID, tar => tar.impuestoID, (a, tar) => new { a, tar })
                            .Where(a => a.tar.claseimpuesto.GetValueOrDefault() == 6) //que sea tipo iva
                            .Select(a => new { a.tar.cuentaID, a.tar.porcentaje })
                            .FirstOrDefault();

                        if (ivaDocumento != null)
                        {
                            det.Add(ivaDocumento.cuentaID, ivaDocumento.porcentaje);
                        }
                    }

                    if (det.Any())
                    {
                        itcontab mp8_itcontab = new itcontab();

                        // Example: 3 bags at a rate of 50 give "IMPOCONSUMO BOLSAS 3x50". Without
                        // a bag count, the fixed label is used.
                        mp8_itcontab.detalle = docResult.Bolsas != 0 ? $"IMPOCONSUMO BOLSAS {docResult.Bolsas}x{det.First().Value}" : "Impuesto a las bolsas";
                        mp8_itcontab.cuentaID = det.First().Key;
                        if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                        {
                            mp8_itcontab.debito = docResult.ImptoTarResult.VrImpBolsa;
                            mp8_itcontab.credito = 0;
                        }
                        else
                        {
                            mp8_itcontab.debito = 0;
                            mp8_itcontab.credito = docResult.ImptoTarResult.VrImpBolsa;
                        }

                        // The bag tax line carries a zero base, and its amount comes from the
                        // document tax total.
                        mp8_itcontab.@base = 0;

                        itcontabs.Add(mp8_itcontab);
                    }

                }
                #endregion
                #region Impuesto a los productos ultraprocesados

                // The document total only gates this block. Each line posts the amount of its own
                // item tax row, found through class 7 or 8 tariffs.
                if (docResult.VrIbuaIcui > 0)
                {
                    var ultrasProductos = docResult.ItartsForContabResults
                    .Join(dc.itartimpto, i => i.Id, itImp => itImp.itartID, (i, itImp) => new { i, itImp })
                    .Join(dc.tarete, a => a.itImp.imptoimpuestoID, tar => tar.impuestoID, (a, tar) => new { a, tar })
                    .Where(a => a.tar.claseimpuesto.HasValue && (a.tar.claseimpuesto.GetValueOrDefault() == 7 || a.tar.claseimpuesto.GetValueOrDefault() == 8) /*es impuesto al consumo o ultraprocesados*/)
                    .Select(a => new { Porcent = a.a.itImp.tasa, ValorUnd = a.a.itImp.imptoundvalor, Cant = a.a.itImp.imptoundcantidad, Valor = a.a.itImp.vrimpuesto, BaseImpto = a.a.itImp.vrbase, CtaId = a.tar.cuentaID });

                    if (ultrasProductos.Any())
                    {
                        foreach (var imptoD in ultrasProductos)
                        {
                            itcontab itImpto = new ERP.Entities.itcontab();

                            // Example: a rate of 10 gives "10%". A zero rate with a unit value of
                            // 35 and a quantity of 2 gives "35*2".
                            itImpto.detalle = $"Impuesto a Ultraprocesados {(imptoD.Porcent != 0 ? imptoD.Porcent.ToString("#,0.##") + "%" : $"{imptoD.ValorUnd}*{imptoD.Cant}")}";
                            itImpto.cuentaID = imptoD.CtaId;
                            if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                            {
                                itImpto.debito = imptoD.Valor;
                                itImpto.credito = 0;
                            }
                            else
                            {
                                itImpto.debito = 0;
                                itImpto.credito = imptoD.Valor;
                            }

                            // Per-unit taxes, which have a zero rate, get a zero base; percentage
                            // taxes keep the row's base.
                            itImpto.@base = imptoD.Porcent == 0 ? 0 : imptoD.BaseImpto;
                            itcontabs.Add(itImpto);
                        }
                    }
                }

                #endregion
            }

            //se eliminan los decimales para el descuadre del dr cr
            FuncionesComunes.SumasIguales(itcontabs, 2, 2m);

            #region Generar los valores predeterminados de las filas para guardar

            // Every line gets document-level defaults here: the document, the auto flag, the third
            // party, and the data area and cost centre when they are missing. Any terceroID set
            // earlier is overwritten, except the company nit set on assumed-VAT lines.
            foreach (itcontab imp in itcontabs)
            {
                // Setting documentID and auto here covers every line, including those appended by
                // the contabUtil helpers.
                imp.documentID = docResult.Id;
                imp.auto = true;
                if (imp.areadatosID == 0)
                {
                    imp.areadatosID = docResult.AreadatosID;
                }
                if (imp.terceroID != nit)
                    imp.terceroID = terceroID;

                if (String.IsNullOrEmpty(imp.ccostoID))
                {
                    imp.ccostoID = docResult.CcostoID;
                }


                // Credit notes link to the related document when one exists, and otherwise to
                // themselves.
                if (claseComp == ClaseComprobanteEnum.NotaCredito || claseComp == ClaseComprobanteEnum.NotaCreditoProveedor)
                {
                    imp.docrelaID = docResult.DocRela1ID.HasValue ? docResult.DocRela1ID : docResult.Id;
                }
                else
                {
                    imp.docrelaID = docResult.Id;
                    // Only invoice lines receive the fixed instalment "0001"; credit-note lines
                    // keep whatever value they already had.
                    imp.cuotadocr = "0001";
                }

                // Adding the line to the context only queues it; it is written by the bulk save
                // below.
                dc.itcontab.Add(imp);
            }

            #endregion


            #endregion

            #region 11. Finalizar el proceso

            try
            {
                // These two calls run after every new line has been queued and before the save, so
                // their effects and the new lines are saved together.
                contabUtil.MarcarDocComoImputado(dc, docResult.Id, true);
                contabUtil.EliminarImputacionAuto(dc, docResult.Id);
                
                uow.BulkSaveChanges(false);
                // Called only after the bulk save, with the document id.
                contabUtil.CalcularSumasIguales(dc, docResult.Id);

                // Reload overwrites the tracked document's values with the ones now stored in the
                // database. It runs only when the document is already tracked in this context.
                var documentoLocal = dc.documento.Local.SingleOrDefault(doc => doc.id == docResult.Id);
                if (documentoLocal != null)
                    dc.Entry(documentoLocal).Reload(); //> refrescar los cambios en la bdd

                // Only a unit of work created here from the delegate is disposed. A
                // caller-supplied one stays open for further use.
                if (UoWex == null)
                {
                    dc.Dispose();
                    uow.Dispose();
                }

                // This is the only return, so any failure reaches the caller as an exception
                // rather than as false.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }

            #endregion
        }
    }
}
