/*
 * Builds the automatic accounting entries (itcontab rows) for one sales document and saves them.
 * It loads the document's data, checks every item for the accounts and tax data it needs, and then
 * fills one list in this order: payment-method entries, income or return entries grouped by cost
 * center and account, VAT entries, and withholding and surcharge entries. Each entry's debit and
 * credit sides are swapped when the document is a credit note. A final pass stamps the document,
 * third party, cost center and related document on every entry. The entries are added to the
 * context and saved together with the helper calls around the bulk save.
 */
using Fennetix.Common.Sistema;
using Fennetix.Common.Sistema.Constantes;
using ERP.Constants;
using ERP.Core;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using Fennetix.Common.Data.Core;

namespace Pritetra.WelneDor
{
    partial class ImpuFaventa
    {
        /// <summary>
        /// Returns true once the entries are saved; every failure is reported by throwing. When
        /// UoWex is given, that unit of work is used and left open for the caller; otherwise
        /// delegateCreateUoW creates one, and its context is disposed at the end.
        /// </summary>
        public static bool ImputarServicios(int documentoID, Func<UnitOfWorkEF> delegateCreateUoW, UnitOfWorkEF UoWex = null)
        {
            // The delegate is called only when no external unit of work is passed in, so a caller
            // that supplies UoWex may pass a delegate that is never used.
            var UoW = UoWex ?? delegateCreateUoW();
            var dc = UoW.DC;
            // Single throws unless the company query returns exactly one row. Only perjuridica is
            // read later, and it decides whether the CREE self-withholding entry is created.
            var data = UoW.EmpresaRepo.GetEmpresaQueryable().Select(emp => new
            {
                emp.inveperio,
                emp.perjuridica
            }).Single();
            var itcontabs = new List<itcontab>();
            var docResult = UoW.DocumentoRepo.GetDocumentForContabResult(documentoID);
            // A missing document stops the method before any entry is built or any change is made
            // to the context.
            if(docResult == null)
            {
                throw new ApplicationException("No se encontró el documento");
            }
            var salesCompanySettings = new SalesCompanySettings(UoW);
            // Every entry gets this third party: the parent third party when one is set, otherwise
            // TerceroID1.
            var terceroParaItem = !string.IsNullOrEmpty(docResult.Tercero1PadreID) ? docResult.Tercero1PadreID : docResult.TerceroID1;
            var claseDocEnum = ClasesComprobante.Coleccion[docResult.ClaseDoc].Enumeracion;
            #region Imputar FormaPago
            // Payment-method entries go into the same list as the entries built below. They also
            // get the final stamping pass, including the cost-center fallback and docrelaID.
            contabUtil.ImputarFormaPagoOld(itcontabs, docResult, salesCompanySettings);
            #endregion
            #region Imputar items 

            // This validation loop runs in full before any item entry is built. A single bad item
            // aborts the whole document, and the grouping below can rely on every item having a
            // GrupoCtasResult.
            foreach (var it in docResult.ItartsForContabResults)
            {
                var grupcta = it.GrupoCtasResult;
                if (grupcta == null)
                {
                    throw new ApplicationException(string.Format(
                        "El artículo '{1}' del ítem # '{0}', no tiene grupo de cuentas",
                        it.Orden, it.ArticuloID));
                }

                // Called for every item, whether or not it carries VAT.
                contabUtil.ValidaCuentaIngreso(it.GrupoCtasResult, it.TarIvaID, it.ArticuloID, it.PIva);
                // An item with a non-zero VAT value must also have a non-zero percentage, a VAT
                // sales account and a VAT tariff. Items whose VAT value is zero skip these checks.
                if (it.VrIva != 0)
                {
                    if (it.PIva == 0)
                    {
                        throw new ApplicationException(string.Format(
                            "El ítem # '{0}' con el artículo '{1}' tiene un valor de iva diferente de cero, pero su porcentaje de iva es cero",
                            it.Orden, it.ArticuloID));
                    }
                    if (string.IsNullOrEmpty(it.CtaIvaVentaID))
                    {
                        throw new ApplicationException(string.Format(
                            "El ítem # '{0}' con el artículo '{1}' tiene un iva diferente de cero pero su tarifa de iva no tiene cuenta para el iva.",
                            it.Orden, it.ArticuloID));
                    }
                    if (string.IsNullOrEmpty(it.TarIvaID))
                    {
                        throw new ApplicationException(string.Format(
                            "No se estableció la tarifa de iva para el item # '{0}' con el articulo '{1}'. No se realizará la imputación del documento.", it.Orden.ToString(), it.NomArticulo));
                    }
                }

                // The consumption-tax account is only checked for items that carry that tax.
                if (it.VrIco != 0)
                {
                    contabUtil.ValidaCuentaImpoconsumo(it.GrupoCtasResult, it.ArticuloID);
                }
            }

            // The whole income/return account table is loaded into memory, so the joins below run
            // in memory rather than in the database.
            var ctasIngresoDevolucion = dc.ctasingredev.Select(cingv => cingv).ToList();
            #region Agrupar valores por rubro
            // Two left joins pick the accounts for each item. The first finds the group's default
            // row, which has a null tarivaID. The second finds the row matching both the group and
            // the item's tariff. The grouping key then prefers the tariff-specific account and
            // falls back to the default one. Example: items of 100 and 50 with the same cost
            // center and the same resolved accounts form one group with sumVrTotal 150.
            var items = (from it in docResult.ItartsForContabResults
                         select new { it, grupcta = it.GrupoCtasResult })
                         .GroupJoin(ctasIngresoDevolucion.Where(p => p.tarivaID == null),
                         a => a.grupcta.id,
                         ctaingredev0 => ctaingredev0.grupoctasID,
                         (a, GroupCtaIngredev0) => new { a, GroupCtaIngredev0 })
                        .SelectMany(a => a.GroupCtaIngredev0.DefaultIfEmpty(),
                                   (a, DiosCtaIngreDev0) => new { a, DiosCtaIngreDev0 })
                        .GroupJoin(ctasIngresoDevolucion, o => new
                        {
                            grupoctasID = o.a.a.grupcta.id,
                            tarivaID = o.a.a.it.TarIvaID
                        }, octaingredev1 => new
                        {
                            octaingredev1.grupoctasID,
                            octaingredev1.tarivaID
                        }, (o, GroupCtaIngredev1) => new { o, GroupCtaIngredev1 })
                        .SelectMany(o => o.GroupCtaIngredev1.DefaultIfEmpty(),
                        (o, DiosCtaIngreDev1) => new { o, DiosCtaIngreDev1 })
                       .GroupBy(Agrupa => new
                       {
                           ccostoiditem = Agrupa.o.o.a.a.it.CcostoIDItem,
                           ctaingre1ID = Agrupa.DiosCtaIngreDev1?.ctaingreID,
                           ctaingre0ID = Agrupa.o.o.DiosCtaIngreDev0?.ctaingreID,
                           ctadevven1ID = Agrupa.DiosCtaIngreDev1?.ctadevvenID,
                           ctadevven0ID = Agrupa.o.o.DiosCtaIngreDev0?.ctadevvenID
                       }, b => b.o.o.a.a.it).Select(Agrupa => new
                       {
                           Agrupa.Key.ccostoiditem,
                           CtaDevVevnID = Agrupa.Key.ctadevven1ID ?? Agrupa.Key.ctadevven0ID,
                           CtaIngreID = Agrupa.Key.ctaingre1ID ?? Agrupa.Key.ctaingre0ID,
                           sumVrTotal = Agrupa.Sum(it => it.VrTotal)
                       }).ToList();
            #endregion
            // Each group becomes at most one entry. The grouping ran for all document classes, so
            // both the income and the return account are available here.
            foreach (var dato in items)
            {
                // Groups whose totals cancel to zero produce no entry.
                if (dato.sumVrTotal != 0)
                {
                    var itcon = new itcontab();
                    itcon.areadatosID = docResult.AreadatosID;
                    // Credit notes post to the sales-return account with a positive sum on the
                    // debit side. Other documents post to the income account with a positive sum
                    // on the credit side. Example: a sum of 150 on an invoice gives credit 150,
                    // and a sum of -30 gives debit 30.
                    if (claseDocEnum == ClaseComprobanteEnum.NCreditoCXC || claseDocEnum == ClaseComprobanteEnum.NCreditoVenta)
                    {
                        // The account is checked only for the side actually used. A missing return
                        // account fails only for credit notes, and a missing income account only
                        // for other documents.
                        if (string.IsNullOrEmpty(dato.CtaDevVevnID))
                        {
                            throw new ApplicationException(
                             "No se especificó la cuenta para devolución en ventas en el modelo de contabilización");
                        }
                        itcon.cuentaID = dato.CtaDevVevnID;
                        itcon.debito = dato.sumVrTotal > 0 ? dato.sumVrTotal : 0;
                        itcon.credito = dato.sumVrTotal < 0 ? Math.Abs(dato.sumVrTotal) : 0;
                    }
                    else
                    {

                        if (string.IsNullOrEmpty(dato.CtaIngreID))
                        {
                            throw new ApplicationException(
                             "No se especificó la cuenta para ingresos en ventas en el modelo de contabilización");
                        }
                        itcon.cuentaID = dato.CtaIngreID;
                        itcon.debito = dato.sumVrTotal < 0 ? Math.Abs(dato.sumVrTotal) : 0;
                        itcon.credito = dato.sumVrTotal > 0 ? dato.sumVrTotal : 0;
                    }
                    itcon.ccostoID = dato.ccostoiditem;
                    // Si el ítem no tiene centro de costo, se le agrega el centro de costo del documento
                    if (string.IsNullOrEmpty(itcon.ccostoID))
                    {
                        itcon.ccostoID = docResult.CcostoID;
                    }
                    itcontabs.Add(itcon);
                }
            }
            #endregion
            #region Imputar Ivas
            // Agrupamiento de impuestos iva
            foreach (var dato in docResult.ItartsForContabResults.GroupBy(it =>
                new { it.TarIvaID, piva = it.PIva, it.CtaIvaVentaID })
                .Select(a => new
                {
                    a.Key.TarIvaID,
                    a.Key.piva,
                    a.Key.CtaIvaVentaID,
                    sumVrTotal = a.Sum(it => it.VrTotal),
                    VrIvaSum = a.Sum(it => it.VrIva)
                }).ToList())
            {

                // Groups with no VAT amount, such as exempt items, add no entry. Their item totals
                // still appear in the income entries above.
                if (dato.VrIvaSum != 0)
                {
                    var itiv = new itcontab();
                    itiv.areadatosID = docResult.AreadatosID;
                    // The format drops trailing decimals and groups thousands: 19 prints as "IVA
                    // 19%" and 2.5 as "IVA 2.5%".
                    itiv.detalle = "IVA " + dato.piva.ToString("#,0.##") + "%";
                    itiv.cuentaID = dato.CtaIvaVentaID;
                    // VAT runs opposite to a plain invoice's income side. It is credited on
                    // invoices and debited on credit notes, matching the income and return
                    // entries.
                    if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                    {
                        itiv.debito = dato.VrIvaSum > 0 ? dato.VrIvaSum : 0;
                        itiv.credito = dato.VrIvaSum < 0 ? Math.Abs(dato.VrIvaSum) : 0;
                    }
                    else
                    {
                        itiv.debito = dato.VrIvaSum < 0 ? Math.Abs(dato.VrIvaSum) : 0;
                        itiv.credito = dato.VrIvaSum > 0 ? dato.VrIvaSum : 0;
                    }
                    itiv.@base = dato.sumVrTotal;
                    // This value is assigned again to every entry in the final loop.
                    itiv.terceroID = terceroParaItem;
                    itcontabs.Add(itiv);
                }
            }

            #endregion
            #region IMPUTAR IMPUESTOS DIFERENTE DE IVA
            // Retefuente 
            if (docResult.ImptoTarResult.VrRetef > 0)
            {
                if (string.IsNullOrEmpty(docResult.ImptoTarResult.TareteID))
                {
                    throw new Exception("No se estableció una tarifa de retención para el documento que se esta contabilizando.");
                }
                var impoTar = new itcontab();
                impoTar.areadatosID = docResult.AreadatosID;
                impoTar.detalle = string.Format("RETEFTE {0}%", docResult.ImptoTarResult.TaretePorcent.Value.ToString("#,0.##"));
                impoTar.cuentaID = docResult.ImptoTarResult.TareteCuentaID;
                // Withholdings held by the customer are debited on invoices and credited on credit
                // notes, which is the reverse of the VAT side.
                if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                {
                    impoTar.debito = 0;
                    impoTar.credito = docResult.ImptoTarResult.VrRetef;
                }
                else
                {
                    impoTar.debito = docResult.ImptoTarResult.VrRetef;
                    impoTar.credito = 0;
                }
                impoTar.@base = docResult.VrSubtotal;
                itcontabs.Add(impoTar);
            }
            //reteCREE
            if (docResult.ImptoTarResult.VrReteCree > 0)
            {
                if (string.IsNullOrEmpty(docResult.ImptoTarResult.TareteCreeID))
                {
                    throw new Exception("No se estableció una tarifa de RETE-CREE para el documento que se esta contabilizando.");
                }
                var impoTar = new itcontab();
                impoTar.areadatosID = docResult.AreadatosID;
                impoTar.detalle = string.Format("RETECREE {0}%", docResult.ImptoTarResult.TareteCreePorcent.Value.ToString("#,0.##"));
                impoTar.cuentaID = docResult.ImptoTarResult.TareteCREEcuentaID;
                if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                {
                    impoTar.debito = 0;
                    impoTar.credito = docResult.ImptoTarResult.VrReteCree;
                }
                else
                {
                    impoTar.debito = docResult.ImptoTarResult.VrReteCree;
                    impoTar.credito = 0;
                }
                impoTar.@base = docResult.VrSubtotal;
                itcontabs.Add(impoTar);
                #region imputar autoretención
                // Legal-entity companies also post a self-withholding entry. It has the same
                // amount as the CREE entry, sits on the opposite side and uses the account of a
                // tariff found by percentage.
                if (data.perjuridica)
                {
                    // When the CREE percentage has no value, no self-withholding entry is made and
                    // nothing is thrown.
                    if (docResult.ImptoTarResult.TareteCreePorcent.HasValue)
                    {
                        // The lookup matches on tax class, withholding type and the document's
                        // CREE percentage. It must find exactly one tariff: none and duplicates
                        // are both rejected with separate messages before Single is reached.
                        var tareCree = dc.tarete.Where(tar => tar.claseimpuesto == 5
                         && tar.tiporetencion == 1
                         && tar.porcentaje == docResult.ImptoTarResult.TareteCreePorcent
                      ).Select(tar => new { tar.cuentaID, tar.porcentaje }).ToList();
                        if (!tareCree.Any())
                        {
                            throw new ApplicationException(string.Format("No se encontró la tarifa de CREE con el %{0}  de tipo 'por pagar' para la autoretención", docResult.ImptoTarResult.TareteCreePorcent)
                            );
                        }
                        if (tareCree.Count > 1)
                        {
                            throw new ApplicationException(string.Format("Se encontró mas de una tarifa CREE %{0} de tipo 'por pagar' para la autoretención. Vaya al catalogo de impuestos, y elimine la repetida.", docResult.ImptoTarResult.TareteCreePorcent)
                            );
                        }
                        var tareCreeItem = tareCree.Single();
                        var auReCree = new itcontab();
                        auReCree.areadatosID = docResult.AreadatosID;
                        auReCree.detalle = string.Format("A.RETECREE {0}%", tareCreeItem.porcentaje.ToString("#,0.##"));
                        auReCree.cuentaID = tareCreeItem.cuentaID;
                        // The side is the opposite of the CREE entry above, so the two entries
                        // offset each other for the same amount.
                        if (claseDocEnum == ClaseComprobanteEnum.NCreditoCXC || claseDocEnum == ClaseComprobanteEnum.NCreditoVenta)
                        {
                            auReCree.debito = docResult.ImptoTarResult.VrReteCree;
                            auReCree.credito = 0;
                        }
                        else
                        {
                            auReCree.debito = 0;
                            auReCree.credito = docResult.ImptoTarResult.VrReteCree;
                        }
                        auReCree.@base = docResult.VrSubtotal;
                        itcontabs.Add(auReCree);
                    }
                }
                #endregion


            }

            // ReteIva
            if (docResult.ImptoTarResult.VrReteI > 0)
            {
                if (string.IsNullOrEmpty(docResult.ImptoTarResult.Tarete_IvaID))
                {
                    throw new ApplicationException("No se especificó una tarifa de ReteIva y el documento actual tiene retencion de iva, ");
                }
                var impoTar = new itcontab();
                impoTar.areadatosID = docResult.AreadatosID;
                impoTar.detalle = string.Format("RETEIVA {0}%", docResult.ImptoTarResult.TareteIVAporcen.Value.ToString("#,0.##"));
                impoTar.cuentaID = docResult.ImptoTarResult.TareteIVACuentaID;
                if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                {
                    impoTar.debito = 0;
                    impoTar.credito = docResult.ImptoTarResult.VrReteI;
                }
                else
                {
                    impoTar.debito = docResult.ImptoTarResult.VrReteI;
                    impoTar.credito = 0;
                }
                impoTar.@base = docResult.ImptoTarResult.VrIva;
                itcontabs.Add(impoTar);
            }
            // ReteICA
            if (docResult.ImptoTarResult.VrReteIc > 0 && !string.IsNullOrEmpty(docResult.ImptoTarResult.TaricaID))
            {
                var impoTar = new itcontab();
                impoTar.areadatosID = docResult.AreadatosID;
                // The ICA rate is shown per mille, so a rate of 9.66 prints as "RETEICA 9.66‰".
                impoTar.detalle = string.Format("RETEICA {0}‰", docResult.ImptoTarResult.TaricaPorcen.Value.ToString("#,0.##"));
                impoTar.cuentaID = docResult.ImptoTarResult.TaricaCuentaID;
                if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                {
                    impoTar.debito = 0;
                    impoTar.credito = docResult.ImptoTarResult.VrReteIc;
                }
                else
                {
                    impoTar.debito = docResult.ImptoTarResult.VrReteIc;
                    impoTar.credito = 0;
                }
                impoTar.@base = docResult.VrSubtotal;
                itcontabs.Add(impoTar);
            }
            // Bomberil 
            if (docResult.ImptoTarResult.VrBomberil > 0 && !string.IsNullOrEmpty(docResult.ImptoTarResult.TaricaID))
            {
                if (string.IsNullOrEmpty(docResult.ImptoTarResult.TarBombID))
                {
                    throw new Exception(string.Format("No existe una tarifa SOBRETASA BOMBERIL para la tarifa de ICA {0} ",
                        docResult.ImptoTarResult.TaricaDetalle));
                }
                var impoTar = new itcontab();
                impoTar.areadatosID = docResult.AreadatosID;
                impoTar.detalle = string.Format("SOBRETASA BOMBERIL {0}%", docResult.ImptoTarResult.TarBombPorcen.Value.ToString("#,0.##"));
                impoTar.cuentaID = docResult.ImptoTarResult.TarbombCuentaID;
                // The surcharge runs opposite to the other withholdings: it is credited on
                // invoices and debited on credit notes. Its base is the ICA withholding value.
                if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                {
                    impoTar.debito = docResult.ImptoTarResult.VrBomberil;
                    impoTar.credito = 0;
                }
                else
                {
                    impoTar.debito = 0;
                    impoTar.credito = docResult.ImptoTarResult.VrBomberil;
                }
                impoTar.@base = docResult.ImptoTarResult.VrReteIc;
                itcontabs.Add(impoTar);
            }
            #endregion
            // This pass covers every entry built above, including those from ImputarFormaPagoOld.
            // It sets the shared fields last, so a third party set earlier is overwritten with
            // terceroParaItem.
            foreach (var imp in itcontabs)
            {
                imp.documentID = docResult.Id;
                imp.auto = true;
                imp.terceroID = terceroParaItem;
                // Entries without a cost center, such as tax entries, take the document's cost
                // center.
                if (string.IsNullOrEmpty(imp.ccostoID))
                {
                    imp.ccostoID = docResult.CcostoID;
                }

                // Credit-note entries point to the related document when one is set, otherwise to
                // the credit note itself. All other documents point to themselves.
                if (claseDocEnum == ClaseComprobanteEnum.NCreditoVenta || claseDocEnum == ClaseComprobanteEnum.NCreditoCXC)
                {
                    imp.docrelaID = docResult.DocRela1ID ?? docResult.Id;
                }
                else
                {
                    imp.docrelaID = docResult.Id;
                }

                // Adding the entry only tracks it in the context; nothing is written until
                // BulkSaveChanges.
                dc.itcontab.Add(imp);
            }
            try
            {
                // Both helpers run before the bulk save, so whatever they change in the context is
                // saved in the same call as the new entries. CalcularSumasIguales runs only after
                // the save has written them.
                contabUtil.MarcarDocComoImputado(dc, docResult.Id, true);
                contabUtil.EliminarImputacionAuto(dc, docResult.Id);
                UoW.BulkSaveChanges();
                contabUtil.CalcularSumasIguales(dc, docResult.Id);
                // Local searches only entities already tracked by this context and does not query
                // the database. Reload then refreshes the tracked document from the store after
                // the saves above.
                var objPadre = dc.documento.Local
                    .SingleOrDefault(d => d.id == docResult.Id);
                if (objPadre != null)
                {
                    dc.Entry(objPadre).Reload();
                }
                // A context from a caller-supplied unit of work stays open so the caller can keep
                // using it.
                if (UoWex == null)
                {
                    dc.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }
}
