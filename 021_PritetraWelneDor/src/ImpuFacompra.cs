/*
 * Builds the automatic accounting rows (itcontab) for a purchase-side document and saves them.
 * Each public entry point loads a DocumentContabResult through the unit of work and collects rows
 * in its Itcontabsauto list: inventory rows from contabUtil, estimated-liability rows from
 * ImputarPasivoEstimado, and, in Imputar, tax, withholding and payment rows. A final pass fills
 * the tercero, cost centre and document links, adds each row to the context, and then runs mark,
 * delete, bulk-save, totals and reload in that order. The context is disposed only when the method
 * created the unit of work itself.
 */
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Constants;
using System.Data;
using System.Transactions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Entities.Results.MasterContab;
using ERP.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Essentials;
using ERP.DAL.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using ERP.DAL.Repositories;


namespace Pritetra.WelneDor
{
    public class ImpuFacompra
    {
        /// <summary>
        /// Full imputation. Validation failures throw ApplicationException or Exception before
        /// anything is added to the context, and a failed impoconsumo account check returns false.
        /// Errors raised while saving are wrapped in "Error grabando contabilización.". Returns
        /// true after a successful save.
        /// </summary>
        public static bool Imputar(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // A caller-supplied unit of work is used as is and left open. Otherwise one is created
            // here, and its context is disposed after the save.
            var UoW = UoWex ?? delegateCreateUoW();
            ERPContext dc = UoW.DC;

            var documentResult = UoW.DocumentoRepo.GetDocumentForContabResult(documentoID);
            if (documentResult == null) throw new ApplicationException("No se encontró el documento");

            AccountingCompanySettings AccountingSettings = new AccountingCompanySettings(UoW);
            ClaseComprobanteEnum ClaseDoc = ClasesComprobante.Coleccion[documentResult.ClaseDoc].Enumeracion;
            string subtipoDoc = SubClasesComprobante.Coleccion[documentResult.SubTipoDoc].Codigo;

            // Checked before any row is built, so a document with RETEIVA value but no RETEIVA
            // rate fails with no side effects.
            if (documentResult.ImptoTarResult.VrReteI > 0 && string.IsNullOrEmpty(documentResult.ImptoTarResult.Tarete_IvaID))
                throw new ApplicationException("No se especificó una tarifa de Retención de IVA y el documento actual tiene retención de IVA");

            // Documents of this subclass skip the inventory rows and get three fixed discount rows
            // instead. For example, items with VrCostoTotal 300 and 200 give SumVrCostoTotal 500.
            // Three rows of 500 follow: a credit to the base account with no area set, a credit to
            // the NIIF account in the NIIF area, and a debit to the base account in the NIIF area.
            if (subtipoDoc == SubClasesComprobante.DC_DevolucionEnCompraNotaDebitoDescuento.Codigo)
            {
                int AreadatosIDNiif = dc.GetAreadatosniifID(documentResult.AreadatosID);
                string CuentaDescuentoFinBase = AccountingSettings.CtaDescuentoFinancieroBase.Value;
                string CuentaDescuentoFinNIIF = AccountingSettings.CtaDescuentoFinancieroNIIF.Value;

                // Both discount accounts must be configured, or the method throws before any
                // discount row is added.
                if (CuentaDescuentoFinBase == null)
                {
                    throw new ApplicationException("No se ha configurado la cuenta de descuento financiero base. Vaya a configuración de cuentas interáreas y llene las cuenta (Descuento financiero área base)");
                }

                if (CuentaDescuentoFinNIIF == null)
                {
                    throw new ApplicationException("No se ha configurado la cuenta de descuento financiero NIIF Vaya a configuración de cuentas interáreas y llene las cuenta (Descuento financiero área NIIF)");
                }

                decimal SumVrCostoTotal = documentResult.ItartsForContabResults.Sum(t => t.VrCostoTotal);
                itcontab iContab = new itcontab();
                iContab.detalle = "Descuento en norma local";
                iContab.cuentaID = CuentaDescuentoFinBase;
                iContab.debito = Decimal.Zero;
                iContab.credito = SumVrCostoTotal;
                documentResult.Itcontabsauto.Add(iContab);

                iContab = new itcontab();
                // Rows given an explicit area keep it. The first discount row has none, so it
                // later gets the document's AreadatosID in the area-default loop.
                iContab.areadatosID = AreadatosIDNiif;
                iContab.detalle = "Descuento en NIIF";
                iContab.cuentaID = CuentaDescuentoFinNIIF;
                iContab.debito = Decimal.Zero;
                iContab.credito = SumVrCostoTotal;
                documentResult.Itcontabsauto.Add(iContab);

                iContab = new itcontab();
                iContab.areadatosID = AreadatosIDNiif;
                iContab.detalle = "Ajuste por diferencia en NIIF";
                iContab.cuentaID = CuentaDescuentoFinBase;
                iContab.debito = SumVrCostoTotal;
                iContab.credito = Decimal.Zero;
                documentResult.Itcontabsauto.Add(iContab);
            }
            else
            {
                contabUtil.GenerarImpuInventario(documentResult, dc);
            }

            // Adds estimated-liability rows only for receptions and approved purchase invoices.
            // For other classes it adds nothing.
            ImputarPasivoEstimado(documentResult);

            foreach (DocumentContabItartResult itDto in documentResult.ItartsForContabResults)
            {
                // Any item with IVA value but no IVA rate aborts the whole imputation with a
                // message naming the item and article.
                if (itDto.VrIva != Decimal.Zero && string.IsNullOrEmpty(itDto.TarIvaID))
                {
                    throw new ApplicationException(string.Format("No se estableció la tarifa de iva para el item #{0} con el articulo {1}. No se realizará la imputación del documento.", itDto.Id.ToString(), itDto.ArticuloID));
                }

                // Stops with false rather than an exception. The rows built so far are only in
                // Itcontabsauto and have not yet been added to dc.itcontab by this method.
                if (itDto.VrIco != 0 && !contabUtil.ValidaCuentaImpoconsumo(itDto.GrupoCtasResult, itDto.ArticuloID))
                {
                    return false;
                }
            }

            // One tuple per item, holding (impoconsumo account, VrIco, area). Items without an
            // account group are left out, and the list is handed to contabUtil.ImputarImpoconsumo.
            List<Tuple<string, decimal, int>> itsIcoGroupedModCtaAreadatos = documentResult.ItartsForContabResults
                .Where(i => i.GrupoCtasResult != null)
                .Select(i =>
                Tuple.Create(i.GrupoCtasResult?.ctaipoconID, i.VrIco, i.AreaDatosID))
                .ToList();

            contabUtil.ImputarImpoconsumo(documentResult, itsIcoGroupedModCtaAreadatos, dc);

            // One IVA row per distinct (TarIvaID, PIva, TerceroID1). For example, two items at the
            // same rate and tercero with VrIva 19 and 38 and costs 100 and 200 become a single row
            // of 57 with base 300.
            foreach (var grupo in documentResult.ItartsForContabResults.GroupBy(it => new { it.TarIvaID, it.PIva, it.TerceroID1 })
                     .Select(g => new { g, VrIvaSum = g.Sum(it => it.VrIva) })
                     .Select(a => new { a, vrcostototal = a.g.Sum(it => it.VrCostoTotal) })
                     .Select(a => new { a.a.g.Key.TarIvaID, a.a.VrIvaSum, a.a.g.Key.PIva, a.vrcostototal, a.a.g.Key.TerceroID1, a.a.g }))
            {
                // Groups whose IVA nets to zero, such as +10 and -10, produce no row. The account
                // checks then run against the first item of the group only.
                if (grupo.VrIvaSum != 0)
                {
                    var itDto = grupo.g.First();
                    if (itDto.CtaIvaCompraID == null)
                        throw new Exception(string.Format("No se especificó una cuenta contable para el iva descontable en compras, para la tarifa de iva codigo: {0}, nombre: {1} ", itDto.TarIvaID, itDto.NombreTarIva));

                    if (itDto.CtaIvaDevCompraID == null)
                        throw new Exception(string.Format("No se especificó una cuenta contable para el iva generado devolución en compras, para la tarifa de iva codigo: {0}, nombre: {1} ", itDto.TarIvaID, itDto.NombreTarIva));

                    itcontab iContab = new itcontab();
                    iContab.detalle = "IVA " + grupo.PIva.ToString("#,0.##") + "%";
                    // NotaBancaria documents use the return account and post on the opposite side.
                    // A group sum of 57 is credited there but debited to the purchase account
                    // otherwise, and a negative sum such as -57 swaps each side.
                    if (ClaseDoc == ClaseComprobanteEnum.NotaBancaria)
                    {
                        iContab.cuentaID = itDto.CtaIvaDevCompraID;
                        iContab.debito = grupo.VrIvaSum < 0 ? Math.Abs(grupo.VrIvaSum) : 0;
                        iContab.credito = grupo.VrIvaSum > 0 ? grupo.VrIvaSum : 0;
                    }
                    else
                    {
                        iContab.cuentaID = itDto.CtaIvaCompraID;
                        iContab.debito = grupo.VrIvaSum > 0 ? grupo.VrIvaSum : 0;
                        iContab.credito = grupo.VrIvaSum < 0 ? Math.Abs(grupo.VrIvaSum) : 0;
                    }

                    iContab.@base = grupo.vrcostototal;
                    iContab.terceroID = !string.IsNullOrEmpty(grupo.TerceroID1) ? grupo.TerceroID1 : documentResult.TerceroID1;
                    documentResult.Itcontabsauto.Add(iContab);
                }
            }

            // RETEIVA is grouped by (PIva, TerceroID1) only, and rv is the sum of the items'
            // VrReteIva. Only groups with a positive rv create a row.
            foreach (var grupo in documentResult.ItartsForContabResults.GroupBy(it => new { it.PIva, it.TerceroID1 })
                              .Select(g => new { g, VrIvaSum = g.Sum(it => it.VrIva) })
                              .Select(a => new { a, vrcostototal = a.g.Sum(it => it.VrCostoTotal) })
                     .Select(a => new { a.a.g.Key.PIva, VrIva = a.a.VrIvaSum, a.a.g.Key.TerceroID1, a.vrcostototal, rv = a.a.g.Sum(it => it.VrReteIva) }))
            {
                if (grupo.rv > Decimal.Zero)
                {
                    itcontab iContab = new itcontab();
                    iContab.cuentaID = documentResult.ImptoTarResult.TareteIVACuentaID;
                    if (ClaseDoc == ClaseComprobanteEnum.NotaBancaria)
                    {
                        iContab.debito = grupo.rv > 0 ? grupo.rv : 0;
                        iContab.credito = grupo.rv < 0 ? Math.Abs(grupo.rv) : 0;
                    }
                    else
                    {
                        iContab.debito = grupo.rv < 0 ? Math.Abs(grupo.rv) : 0;
                        iContab.credito = grupo.rv > 0 ? grupo.rv : 0;
                    }

                    // When the group's IVA equals its RETEIVA, the base is recomputed as the group
                    // cost scaled by PIva.ToPercent() and rounded to 2 decimals. Otherwise the
                    // group's IVA total is the base.
                    iContab.@base = grupo.VrIva == grupo.rv ? decimal.Round(grupo.vrcostototal * grupo.PIva.ToPercent(), 2) : grupo.VrIva;
                    // The label takes its percentage from the document-level RETEIVA rate, not
                    // from the group.
                    iContab.detalle = string.Format("RETEIVA {0}%", documentResult.ImptoTarResult.TareteIVAporcen.Value.ToPercent().ToString("#,0.##"));
                    iContab.terceroID = !string.IsNullOrEmpty(grupo.TerceroID1) ? grupo.TerceroID1 : documentResult.TerceroID1;
                    documentResult.Itcontabsauto.Add(iContab);
                }
            }

            // A single RETEFTE row for the whole document, credited, or debited on NotaBancaria,
            // against the third party of the document.
            if (documentResult.ImptoTarResult.VrRetef > 0)
            {
                var resdoc = documentResult;
                if (string.IsNullOrEmpty(resdoc.ImptoTarResult.TareteID))
                {
                    throw new ApplicationException("No se estableció una tarifa de retención para el documento que se esta contabilizando.");
                }

                itcontab iContab = new itcontab();
                iContab.detalle = string.Format("RETEFTE {0}%", resdoc.ImptoTarResult.TaretePorcent.ToPercent().ToString("#,0.##"));
                iContab.cuentaID = resdoc.ImptoTarResult.TareteCuentaID;

                if (ClaseDoc == ClaseComprobanteEnum.NotaBancaria)
                {
                    iContab.debito = documentResult.ImptoTarResult.VrRetef;
                    iContab.credito = Decimal.Zero;
                }
                else
                {
                    iContab.debito = Decimal.Zero;
                    iContab.credito = documentResult.ImptoTarResult.VrRetef;
                }

                //Esta variable define si la base de calculo de la retencion es por inventarios o por items de otros costos.
                PurchaseCompanySettings CompraSettings = new PurchaseCompanySettings(UoW);
                // The base normally is VrSubtotal. Only when the purchase setting is on and the
                // subtotal is zero is VrFletes used. For example, subtotal 0 and fletes 200 give a
                // base of 200, while subtotal 1000 gives 1000 whatever the setting.
                if (CompraSettings.CalcularReteFuenteOtrosCostos.Value == true && resdoc.VrSubtotal == Decimal.Zero)
                {
                    iContab.@base = resdoc.VrFletes;
                }
                else
                {
                    iContab.@base = resdoc.VrSubtotal;
                }

                iContab.terceroID = resdoc.TerceroID1;
                documentResult.Itcontabsauto.Add(iContab);
            }

            // Same pattern as RETEFTE, but the base is always VrSubtotal and a missing CREE rate
            // throws.
            if (documentResult.ImptoTarResult.VrReteCree > 0)
            {
                var resdoc = documentResult;
                if (string.IsNullOrEmpty(resdoc.ImptoTarResult.TareteCreeID))
                {
                    throw new ApplicationException("No se estableció una tarifa de retención CREE para el documento que se esta contabilizando.");
                }

                itcontab iContab = new itcontab();
                iContab.detalle = string.Format("RETECREE {0}%", resdoc.ImptoTarResult.TareteCreePorcent.Value.ToPercent().ToString("#,0.##"));
                iContab.cuentaID = resdoc.ImptoTarResult.TareteCREEcuentaID;

                if (ClaseDoc == ClaseComprobanteEnum.NotaBancaria)
                {
                    iContab.debito = documentResult.ImptoTarResult.VrReteCree;
                    iContab.credito = Decimal.Zero;
                }
                else
                {
                    iContab.debito = Decimal.Zero;
                    iContab.credito = documentResult.ImptoTarResult.VrReteCree;
                }

                iContab.@base = resdoc.VrSubtotal;
                iContab.terceroID = resdoc.TerceroID1;
                documentResult.Itcontabsauto.Add(iContab);
            }

            // Posted only when a TaricaID is present. If it is absent, a RETEICA value is skipped
            // without an error.
            if (documentResult.ImptoTarResult.VrReteIc > 0 && !string.IsNullOrEmpty(documentResult.ImptoTarResult.TaricaID))
            {
                var resdoc = documentResult;
                itcontab iContab = new itcontab();
                // Unlike the other labels, TaricaPorcen is printed as stored with a per-mille
                // sign, without ToPercent.
                iContab.detalle = string.Format("RETEICA {0}‰", resdoc.ImptoTarResult.TaricaPorcen.Value.ToString("#,0.##"));
                iContab.cuentaID = resdoc.ImptoTarResult.TaricaCuentaID;

                if (ClaseDoc == ClaseComprobanteEnum.NotaBancaria)
                {
                    iContab.debito = documentResult.ImptoTarResult.VrReteIc;
                    iContab.credito = Decimal.Zero;
                }
                else
                {
                    iContab.debito = Decimal.Zero;
                    iContab.credito = documentResult.ImptoTarResult.VrReteIc;
                }

                iContab.@base = resdoc.VrSubtotal;
                iContab.terceroID = resdoc.TerceroID1;
                documentResult.Itcontabsauto.Add(iContab);
            }

            // Also requires TaricaID. A missing bomberil rate then throws, naming the ICA rate.
            if (documentResult.ImptoTarResult.VrBomberil > 0 && !string.IsNullOrEmpty(documentResult.ImptoTarResult.TaricaID))
            {
                var resdoc = documentResult;
                if (resdoc.ImptoTarResult.TarBombID == null)
                {
                    throw new ApplicationException(string.Format("No se estableció la tarifa SOBRETASA BOMBERIL en la tarifa de ICA {0} ", resdoc.ImptoTarResult.TaricaID));
                }

                itcontab iContab = new itcontab();
                iContab.detalle = string.Format("SOBRETASA BOMBERIL {0}%", resdoc.ImptoTarResult.TarBombPorcen.ToPercent().ToString("#,0.##"));
                iContab.cuentaID = resdoc.ImptoTarResult.TarbombCuentaID;

                if (ClaseDoc == ClaseComprobanteEnum.NotaBancaria)
                {
                    iContab.debito = documentResult.ImptoTarResult.VrBomberil;
                    iContab.credito = Decimal.Zero;
                }
                else
                {
                    iContab.debito = Decimal.Zero;
                    iContab.credito = documentResult.ImptoTarResult.VrBomberil;
                }

                // The base of this row is the RETEICA value, not the document subtotal.
                iContab.@base = resdoc.ImptoTarResult.VrReteIc;
                iContab.terceroID = resdoc.TerceroID1;
                documentResult.Itcontabsauto.Add(iContab);
            }

            // Runs after every tax and withholding row has been added to Itcontabsauto.
            contabUtil.ImputarFormaPago(UoW, documentResult);

            // Any row still at area 0 takes the document's area, while rows built with an explicit
            // area, such as the NIIF rows, keep theirs.
            foreach (itcontab ic in documentResult.Itcontabsauto)
            {
                DocumentContabResult resdoc = documentResult;
                if (ic.areadatosID == 0) ic.areadatosID = resdoc.AreadatosID;
            }

            // Every row is flagged auto, gets the document's tercero and cost centre where empty,
            // and is tied to this document. It is then added to the context.
            foreach (itcontab _it in documentResult.Itcontabsauto)
            {
                var resdoc = documentResult;
                _it.auto = true;

                if (string.IsNullOrEmpty(_it.terceroID))
                {
                    _it.terceroID = resdoc.TerceroID1;
                }
                if (string.IsNullOrEmpty(_it.ccostoID))
                {
                    _it.ccostoID = resdoc.CcostoID;
                }
                // Rows whose ref1 is "(INV)" keep whatever docrelaID they carry. Other rows
                // without one are related to this document.
                if (_it.ref1 != "(INV)")
                {
                    if (!_it.docrelaID.HasValue)
                    {
                        _it.docrelaID = resdoc.Id;
                    }
                }

                _it.documentID = resdoc.Id;
                dc.itcontab.Add(_it);
            }

            try
            {
                // These two contabUtil calls run after the new rows were added to dc.itcontab and
                // before the bulk save.
                contabUtil.MarcarDocComoImputado(dc, documentResult.Id, false);
                contabUtil.EliminarImputacionAuto(dc, documentResult.Id);

                UoW.BulkSaveChanges(false);
                // Runs after the save.
                contabUtil.CalcularSumasIguales(dc, documentResult.Id);
                // Only a documento already tracked by the context is reloaded, so it picks up
                // values changed in the database by the save and the totals call.
                var doc = dc.documento.Local.SingleOrDefault(t => t.id == documentResult.Id);
                if (doc != null)
                {
                    dc.Entry(doc).Reload();
                }

                // A context from a caller-supplied unit of work stays open for the caller.
                if (UoWex == null)
                {
                    dc.Dispose();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only failures inside this save block are wrapped. Validation errors above reach
                // the caller unchanged.
                throw new ApplicationException("Error grabando contabilización.", ex);
            }
        }

        /// <summary>
        /// Reception path: inventory and estimated-liability rows only, with no tax, withholding or
        /// payment rows and no area-default pass. It then follows the same fill, mark, delete,
        /// save, totals and reload sequence as Imputar.
        /// </summary>
        public static bool ImputarRemisionRecepcionCompra(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            var UoW = UoWex ?? delegateCreateUoW();
            ERPContext dc = UoW.DC;

            var documentResult = UoW.DocumentoRepo.GetDocumentForContabResult(documentoID);
            if (documentResult == null) throw new ApplicationException("No se encontró el documento");

            // Each row built by these two calls goes through the same default filling as in
            // Imputar before being added to the context.
            contabUtil.GenerarImpuInventario(documentResult, dc);
            ImputarPasivoEstimado(documentResult);

            foreach (itcontab _it in documentResult.Itcontabsauto)
            {
                var resdoc = documentResult;
                _it.auto = true;
                if (string.IsNullOrEmpty(_it.terceroID))
                    _it.terceroID = resdoc.TerceroID1;
                if (string.IsNullOrEmpty(_it.ccostoID))
                    _it.ccostoID = resdoc.CcostoID;
                // Rows marked "(INV)" keep their docrelaID, and others default to the document id.
                if (_it.ref1 != "(INV)")
                    if (!_it.docrelaID.HasValue)
                        _it.docrelaID = resdoc.Id;
                _it.documentID = resdoc.Id;
                dc.itcontab.Add(_it);
            }


            try
            {
                // Same order as in Imputar: mark, then the contabUtil delete call, then bulk save
                // and totals.
                contabUtil.MarcarDocComoImputado(dc, documentResult.Id, false);
                contabUtil.EliminarImputacionAuto(dc, documentResult.Id);

                UoW.BulkSaveChanges(false);
                contabUtil.CalcularSumasIguales(dc, documentResult.Id);
                var doc = dc.documento.Local.SingleOrDefault(t => t.id == documentResult.Id);
                if (doc != null)
                {
                    dc.Entry(doc).Reload();
                }

                // Disposes the context only when this method created the unit of work.
                if (UoWex == null)
                {
                    dc.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Wraps only failures in the save block, with the same message as Imputar.
                throw new ApplicationException("Error grabando contabilización.", ex);
            }


        }

        /// <summary>
        /// Inventory-only imputation. It builds the inventory rows, applies the document area to
        /// rows left at 0, fills defaults, and saves through the same sequence as Imputar.
        /// </summary>
        public static bool ImputarInventario(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            var UoW = UoWex ?? delegateCreateUoW();
            ERPContext dc = UoW.DC;


            var documentResult = UoW.DocumentoRepo.GetDocumentForContabResult(documentoID);
            if (documentResult == null) throw new ApplicationException("No se encontró el documento");

            contabUtil.GenerarImpuInventario(documentResult, dc);

            foreach (itcontab ic in documentResult.Itcontabsauto)
            {
                DocumentContabResult resdoc = documentResult;
                // Area 0 counts as unset and takes the document's AreadatosID.
                if (ic.areadatosID == 0) ic.areadatosID = resdoc.AreadatosID;
            }

            foreach (itcontab _it in documentResult.Itcontabsauto)
            {
                var resdoc = documentResult;
                _it.auto = true;
                if (string.IsNullOrEmpty(_it.terceroID))
                    _it.terceroID = resdoc.TerceroID1;
                if (string.IsNullOrEmpty(_it.ccostoID))
                    _it.ccostoID = resdoc.CcostoID;
                // "(INV)" rows keep their own document relation, and the rest point to this
                // document when none is set.
                if (_it.ref1 != "(INV)")
                    if (!_it.docrelaID.HasValue)
                        _it.docrelaID = resdoc.Id;
                _it.documentID = resdoc.Id;
                dc.itcontab.Add(_it);
            }

            try
            {
                // Mark, delete call, save, totals, reload: the same order the other entry points
                // use.
                contabUtil.MarcarDocComoImputado(dc, documentResult.Id, false);
                contabUtil.EliminarImputacionAuto(dc, documentResult.Id);

                UoW.BulkSaveChanges(false);
                contabUtil.CalcularSumasIguales(dc, documentResult.Id);
                var doc = dc.documento.Local.SingleOrDefault(t => t.id == documentResult.Id);
                if (doc != null)
                {
                    dc.Entry(doc).Reload();
                }

                if (UoWex == null)
                {
                    dc.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                // The error message identifies this inventory-only path.
                throw new ApplicationException("Error grabando contabilización de imputación de solo inventario", ex);
            }
        }

        /// <summary>
        /// Adds one row per (account group id, estimated-liability account, area) for items of type
        /// Articulo. It applies to receptions of any state and to purchase invoices only when
        /// approved. Rows are added straight to docResult.Itcontabsauto with auto, documentID and
        /// area already set. It always returns null.
        /// </summary>
        public static object ImputarPasivoEstimado(DocumentContabResult docResult)
        {
            ClaseComprobanteEnum ClaseDoc = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;

            if (ClaseDoc == ClaseComprobanteEnum.RemisionRecepcion || (ClaseDoc == ClaseComprobanteEnum.FacturaCompra && docResult.Estado == EstadoDocControl.Aprobado))
            {
                // Each Articulo item needs a non-null GrupoCtasResult, because the grouping key
                // reads it directly.
                foreach (var grupo in docResult.ItartsForContabResults.Where(t => t.TipoArt == TiposArticulo.Articulo.Codigo)
                    .GroupBy(itDto => new { itDto.GrupoCtasResult.id, itDto.GrupoCtasResult.ctapasivoestimadorecepcionordencompraID, itDto.AreaDatosID })
                    .Select(g => new { g, vrcostototal = g.Sum(itDto => itDto.VrCostoTotal + itDto.VrIbuaIcui) })
                    .Select(a => new { a.g.Key.id, a.g.Key.ctapasivoestimadorecepcionordencompraID, a.g.Key.AreaDatosID, a.vrcostototal }))
                {
                    // A group without an estimated-liability account throws and names the account
                    // group id.
                    if (grupo.ctapasivoestimadorecepcionordencompraID == null)
                        throw new Exception("No se especificó la cuenta de pasivo estimado para recepcion de orden de compra en el modelo contable '" + grupo.id + "' ");

                    itcontab iContab = new itcontab();
                    iContab.auto = true;
                    iContab.documentID = docResult.Id;
                    iContab.areadatosID = grupo.AreaDatosID;
                    iContab.cuentaID = grupo.ctapasivoestimadorecepcionordencompraID;
                    // An approved invoice debits the group total and a reception credits it. In
                    // the example above, the invoice debits 305 and the reception credits 305. A
                    // negative total moves to the other side as its absolute value.
                    if (ClaseDoc == ClaseComprobanteEnum.FacturaCompra && docResult.Estado == EstadoDocControl.Aprobado)
                    {
                        iContab.debito = grupo.vrcostototal > 0 ? grupo.vrcostototal : 0;
                        iContab.credito = grupo.vrcostototal < 0 ? Math.Abs(grupo.vrcostototal) : 0;
                    }
                    else
                    {
                        iContab.debito = grupo.vrcostototal < 0 ? Math.Abs(grupo.vrcostototal) : 0;
                        iContab.credito = grupo.vrcostototal > 0 ? grupo.vrcostototal : 0;
                    }

                    docResult.Itcontabsauto.Add(iContab);
                }

            }

            // No caller shown here uses the result. The rows themselves are the output.
            return null;
        }
    }
}
