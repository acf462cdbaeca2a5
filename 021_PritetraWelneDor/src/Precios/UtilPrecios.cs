/*
 * Computes sale prices from a cost and a profit percentage, rounds them, works a profit percentage
 * back out of a price, and logs pending price changes for a document's items. Company pricing
 * settings come from GetInfoPrecioEmpresa. Most methods take them as an optional argument and load
 * them only when given null. RecalcularPrecio and ObtenerNuevoPrecio resolve an item and
 * presentation and pass them to the numeric CalcularNuevoPrecio overload. That overload returns a
 * pair: the price without IVA, and the price with IVA and consumption charge included.
 * CrearPreciosPendientesParaConfirmar recomputes each price row of a document's items from the
 * average purchase cost and saves the log rows with one SaveAsync.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Enums;
using Fennetix.Common.Core.Exceptions;
using Fennetix.Common.Core.Extensions;
using ERP.Constants;
using ERP.Constants.Sales;
using ERP.Core;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Info;
using ERP.Entities.InventoryStock;
using ERP.Entities.Results.Sales.Prices;
using ERP.EntityExtensions;
using ERP.Sales.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor.Precios
{
    public class UtilPrecios
    {
        /// <summary>
        /// Rounds the magnitude up to the next multiple of Factor, or down when ModoAl50 is set and
        /// the remainder is under half the factor, then restores the sign. With factor 50: 1234
        /// becomes 1250; 1210 becomes 1250, or 1200 with ModoAl50. A null price counts as 0, and a
        /// zero factor returns the price unchanged.
        /// </summary>
        public static decimal RedondearOld(decimal? ValorPreciox, decimal Factor, bool ModoAl50 = false)
        {
            decimal residuo = 0;
            bool esNegativo = false;

            decimal precio = ValorPreciox.GetValueOrDefault();

            if (Factor == 0)
            {
                return precio;
            }

            // Working on the magnitude makes rounding symmetric, so -1234 with factor 50 ends as
            // -1250, away from zero.
            if (precio < 0)
            {
                precio = -precio;
                esNegativo = true;
            }

            residuo = precio % Factor;
            if (residuo != 0)
            {
                if ((ModoAl50) && ((residuo < (Factor / 2))))
                {
                    precio = precio - residuo;
                }
                else
                {
                    precio = precio - residuo + Factor;
                }
            }

            if (esNegativo)
            {
                precio = -precio;
            }

            return precio;
        }

        /// <summary>
        /// Picks the factor from the magnitude: 5 up to 100, 10 above 100, 50 above 500, 100 above
        /// 10000, 1000 above 100000. The checks run in rising order, so the last matching one wins;
        /// 760 gets factor 50 and rounds to 800.
        /// </summary>
        public static decimal RedondearOld(decimal? ValorPreciox, bool ModoAl50 = false)
        {
            decimal Factor = 5;
            decimal ValorPrecio = ValorPreciox.GetValueOrDefault();

            if (Math.Abs(ValorPrecio) > 100)
                Factor = 10;
            if (Math.Abs(ValorPrecio) > 500)
                Factor = 50;
            if (Math.Abs(ValorPrecio) > 10000)
                Factor = 100;
            if (Math.Abs(ValorPrecio) > 100000)
                Factor = 1000;

            return RedondearOld(ValorPrecio, Factor, ModoAl50);
        }

        /// <summary>
        /// Single throws when no empresa row, or more than one, matches the current transaction
        /// enterprise. The rounding formula is added afterwards from SalesCompanySettings.
        /// </summary>
        public static InfoPrecioEmpresa GetInfoPrecioEmpresa(UnitOfWorkEF UoW)
        {
            ERPContext dc = UoW.DC;
            InfoPrecioEmpresa infoEmpresaResult = dc.empresa.Where(emp => emp.id.Equals(dc.CurrentTransactionEnterpriseID)).Select(emp => new InfoPrecioEmpresa
            {
                CalcPrecioConRentabilidad = emp.porcerenta,
                RedondeoPrecioAuto = emp.RedondeoPrecioAuto,
                FactorRedondPrecio = (Int32)emp.FactorRedondPrecio,
                PredetPreciosPOS = emp.UtilizaPreciosPOS
            }).Single();
            SalesCompanySettings sCompanySettings = new SalesCompanySettings(UoW);
            infoEmpresaResult.FormulaRedondPrecios = sCompanySettings.FormulaRedondPrecios.Value;
            return infoEmpresaResult;
        }

        /// <summary>
        /// Uses putilidadauto2 or putilidadauto depending on the flag. It takes the item,
        /// presentation and espos from the price row and always asks for the utility to be applied.
        /// </summary>
        public static (decimal, decimal) RecalcularPrecio(UnitOfWorkEF UoW, precio precio, decimal Costo, InfoPrecioEmpresa Empre = null, Decimal? RedondearA = null, bool usarputilidad2 = false)
        {
            decimal putilidad = usarputilidad2 ? precio.putilidadauto2 : precio.putilidadauto;
            return CalcularNuevoPrecio(UoW, precio.articulo, Costo, precio.presentacionID, putilidad, precio.espos, Empre, RedondearA, true);
        }

        /// <summary>
        /// Settings are loaded only when not supplied, and a load failure surfaces as
        /// ApplicationException. Rounding uses the company factor, converted to int, and the
        /// company formula.
        /// </summary>
        public static decimal RedondearPrecio(UnitOfWorkEF UoW, decimal valor, InfoPrecioEmpresa infoPrecEmp = null)
        {
            if (infoPrecEmp == null)
            {
                try
                {
                    infoPrecEmp = GetInfoPrecioEmpresa(UoW);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error obteniendo configuración de precios de la empresa", ex);
                }
            }
            valor = MatheUtility.RoundCustom(valor, Convert.ToInt32(infoPrecEmp.FactorRedondPrecio), infoPrecEmp.FormulaRedondPrecios);
            return valor;
        }

        /// <summary>
        /// Markup or margin depends on the company setting. For cost 80 and 20%, rentabilidad mode
        /// gives 80/(1-0.20)=100 and markup mode gives 80*1.20=96. IVA is then applied when
        /// requested (100 at 19% gives 119), the consumption charge is added, and the result is
        /// rounded.
        /// </summary>
        public static decimal GetCalcPrecio(UnitOfWorkEF UoW, string articuloID, decimal costounit, Nullable<decimal> pUtiRent, bool conIvaInclu, decimal piva, InfoPrecioEmpresa infoPrecEmpre = null, int? factorpres = 1, presentacion presentac = null, bool CalculeUtilidad = true, decimal? impoconsumo = 0)
        {
            if (string.IsNullOrEmpty(articuloID))
            {
                throw new ArgumentNullException("articuloID", "No se especificó el parametro articuloID para obtener el cálculo de precio");
            }
            decimal PrecioValorUnit;
            try
            {
                if (infoPrecEmpre == null)
                {
                    infoPrecEmpre = GetInfoPrecioEmpresa(UoW);
                }
            }
            catch (Exception ex)
            {
                throw new System.ApplicationException("Error obteniendo configuración de precios de la empresa.", ex);
            }

            if (!factorpres.HasValue)
            {
                factorpres = 1;
            }
            // A supplied presentation overrides the factorpres argument with its own factor.
            if (presentac != null)
            {
                factorpres = (int?)presentac.factor;
            }

            PrecioValorUnit = 0;
            if (CalculeUtilidad)
            {
                if (infoPrecEmpre.CalcPrecioConRentabilidad)
                {
                    // Capping at 99.99 keeps the divisor above zero; at exactly 100 it would
                    // divide by zero. The cap still gives large prices: cost 80 becomes 800000.
                    if (pUtiRent >= 100)
                    {
                        pUtiRent = 99.99m;
                    }
                    PrecioValorUnit = (costounit / ((decimal)1 - (pUtiRent.GetValueOrDefault() / 100)));
                }
                else
                {
                    PrecioValorUnit = (costounit * ((decimal)1 + (pUtiRent.GetValueOrDefault() / 100)));
                }
            }
            else
            {
                PrecioValorUnit = costounit;
            }
            if ((conIvaInclu) && (piva != 0))
            {
                PrecioValorUnit = PrecioValorUnit * ((decimal)1 + (piva / 100));
            }
            // The per-unit consumption charge is scaled by the presentation factor and added after
            // IVA, so IVA is not applied to it.
            if ((conIvaInclu) && (impoconsumo != null) && (impoconsumo != 0))
            {
                PrecioValorUnit = PrecioValorUnit + (impoconsumo.GetValueOrDefault() * factorpres.GetValueOrDefault());
            }

            PrecioValorUnit = RedondearPrecio(UoW, PrecioValorUnit, infoPrecEmpre);

            return PrecioValorUnit;
        }

        /// <summary>
        /// A null item yields (0, 0). Without a tax rate, piva is 0.
        /// </summary>
        public static (decimal, decimal) CalcularNuevoPrecio(UnitOfWorkEF UoW, articulo art, decimal Costo, int? PresentacionID, decimal? pUti, bool EsPos, InfoPrecioEmpresa infoPrecEmpre, decimal? RedondearA, bool CalculeUtilidad = true, bool costoYaTieneUtilidadMasImpuestos = false)
        {
            if (art == null)
            {
                return ((decimal)0, (decimal)0);
            }

            int FactorPres = UoW.PresentacionRepo.ObtenerFactorPresentacion(PresentacionID);
            return CalcularNuevoPrecio(UoW, Costo, art.tariva?.piva ?? 0, art.impoconsumo, FactorPres, pUti, EsPos, infoPrecEmpre, RedondearA, CalculeUtilidad, costoYaTieneUtilidadMasImpuestos);
        }

        public static (decimal, decimal) CalcularNuevoPrecio(UnitOfWorkEF uOw, decimal Costo, decimal piva, decimal vrimpoconsumo, int FactorPres, decimal? pUti, bool EsPos, InfoPrecioEmpresa infoPrecEmpre, decimal? RedondearA, bool CalculeUtilidad = true, bool costoYaTieneUtilidadMasImpuestos = false)
        {
            try
            {
                if (infoPrecEmpre == null)
                {
                    infoPrecEmpre = GetInfoPrecioEmpresa(uOw);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other loaders, a settings failure here shows a message and returns
                // (0, 0) instead of throwing.
                ERPApplication.Current.Messaging.ShowMsgException(ex, "No se pudo obtener la información de la empresa. ");
                return ((decimal)0, (decimal)0);
            }

            if (RedondearA == null)
            {
                RedondearA = infoPrecEmpre.FactorRedondPrecio;
            }

            decimal putilidadauto = pUti.GetValueOrDefault(0);
            decimal costointerno = Costo;

            decimal PrecioVentaMivaInc = costointerno;
            bool redondear = false;

            // In this mode Costo is taken as the final price. costointerno is backed out of it
            // below and is rounded.
            if (costoYaTieneUtilidadMasImpuestos)  //Quier decir que es precio limite con utiliadad e iva, al venir de cheque neto
            {
                redondear = true;
            }
            // The utility is applied only when requested, a percentage is given, and Costo is not
            // already a final price. Otherwise costointerno stays the raw cost and is not rounded.
            if ((CalculeUtilidad) && (pUti != null) && (costoYaTieneUtilidadMasImpuestos == false))
            {
                if (infoPrecEmpre.CalcPrecioConRentabilidad)
                {
                    if (putilidadauto >= 100)
                    {
                        putilidadauto = 99.99m;
                    }
                    Costo = (Costo / ((decimal)1 - (putilidadauto / 100)));
                }
                else
                {
                    Costo = (Costo * ((decimal)1 + (putilidadauto / 100)));
                }
                redondear = true;
                costointerno = Costo;
            }


            PrecioVentaMivaInc = costointerno;
            // The consumption charge is a per-unit value times the presentation factor; 20 per
            // unit at factor 3 gives 60.
            var impocons = vrimpoconsumo * FactorPres;
            if (piva != 0)
            {
                if (!costoYaTieneUtilidadMasImpuestos)
                {
                    PrecioVentaMivaInc = PrecioVentaMivaInc * ((decimal)1 + (piva / 100));
                }
                else
                {
                    // The charge is subtracted before IVA is divided out. Final price 1250, charge
                    // 60, IVA 19% gives 1190/1.19 = 1000.
                    costointerno = costointerno - impocons;
                    costointerno = costointerno / ((decimal)1 + (piva / (decimal)100));
                }
            }

            // In normal mode the charge is added after IVA. In final-price mode PrecioVentaMivaInc
            // keeps the given Costo.
            if ((vrimpoconsumo != 0) && (!costoYaTieneUtilidadMasImpuestos))
            {
                PrecioVentaMivaInc = PrecioVentaMivaInc + impocons;
            }

            // The price with taxes is always rounded, but costointerno only when a utility was
            // applied or in final-price mode. Converting RedondearA to int drops any fraction.
            if (redondear)
            {
                costointerno = ERP.Core.MatheUtility.RoundCustom(costointerno, (int)RedondearA.Value, infoPrecEmpre.FormulaRedondPrecios);
            }
            PrecioVentaMivaInc = ERP.Core.MatheUtility.RoundCustom(PrecioVentaMivaInc, (int)RedondearA.Value, infoPrecEmpre.FormulaRedondPrecios);
            return (costointerno, PrecioVentaMivaInc);
        }

        /// <summary>
        /// Settings come from the second unit of work and are loaded before the null-item check, so
        /// a load failure throws even for a null articuloID.
        /// </summary>
        public static decimal CalcularPorcentajeUtilidad(UnitOfWorkEF UoW, UnitOfWorkEF UoWParaInfoPrecio, string articuloID, decimal Precio, decimal costo, decimal Piva, bool EsPos)
        {
            InfoPrecioEmpresa infoPrec = GetInfoPrecioEmpresa(UoWParaInfoPrecio);

            if (articuloID == null)
            {
                return 0;
            }

            decimal PrecioBase = Precio;
            // For POS prices the price is taken as IVA-included and IVA is divided out first: 119
            // at 19% gives 100.
            if (EsPos && Piva != 0)
            {
                PrecioBase = Precio / ((decimal)1 + (Piva / 100));
            }

            decimal RentabilidadCalculada = 0;
            // Margin divides by price and markup by cost, rounded to 2 decimals. Price 100 and
            // cost 80 give 20.00 as margin and 25.00 as markup.
            if (infoPrec.CalcPrecioConRentabilidad)
            {
                // A zero divisor is replaced by 1. A price of 0 with cost 80 therefore gives
                // -8000.
                RentabilidadCalculada = Math.Round((PrecioBase - costo) / (PrecioBase != 0 ? PrecioBase : 1) * 100, 2);
            }
            else
            {
                RentabilidadCalculada = Math.Round((PrecioBase - costo) / (costo != 0 ? costo : 1) * 100, 2);
            }

            return RentabilidadCalculada;
        }

        public static decimal CalcularPorcentajeUtilidad(UnitOfWorkEF UoW, UnitOfWorkEF UoWParaInfoPrecio, int areadatosID, articulo art, decimal Precio, bool EsPos, presentacion Presentac)
        {
            if (art == null)
            {
                return 0;
            }

            decimal Costo = 0;
            // The cost is requested as TipoCostoCompra.Promedio for the given area and
            // presentation.
            Costo = InventoryUtility.GetUltcostcompra(UoW.DC, areadatosID.ToString(), TipoCostoCompra.Promedio, art.codigo, null, 1, Presentac);

            decimal piva = art.tariva == null ? 0 : art.tariva.piva;
            return CalcularPorcentajeUtilidad(UoW, UoWParaInfoPrecio, art.codigo, Precio, Costo, piva, EsPos);
        }

        public static (decimal, decimal) ObtenerNuevoPrecio(UnitOfWorkEF UoW, articulo articulo, int? presentacionID, decimal Costo, bool EsPos, decimal pUti, InfoPrecioEmpresa Empr = null, decimal? RedondearA = null)
        {
            // pUti is never null here, so the utility is always applied.
            return UtilPrecios.CalcularNuevoPrecio(UoW, articulo, Costo, presentacionID, pUti, EsPos, Empr, RedondearA, true);
        }

        public static decimal GetPrecioKit(UnitOfWorkEF UoW, string kitID)
        {
            // Totals valor times cantidad over the kit's rows. The ?? 0 gives 0 when the sum comes
            // back null.
            return UoW.DC.artkit.Where(ak => ak.kitID.Equals(kitID)).Sum(ak => ak.valor * ak.cantidad) ?? 0;
        }

        public static bool PrecioRestringido(UnitOfWorkEF UoW, string articuloID, int? presentacionID, string listprecioID, bool EsPos)
        {
            // Matches item, POS flag, list and presentation and takes the first match.
            // string.Equals lets a null list ID match rows with a null list.
            precio pPrecResult = UoW.DC.precio.Where(p => p.articuloID.Equals(articuloID) && p.espos == EsPos)
                                               .Where(p => string.Equals(p.listprecioID, listprecioID))
                                               .Where(p => p.presentacionID.Equals(presentacionID)).FirstOrDefault();

            if (pPrecResult == null)
            {
                return false;
            }
            else
            {
                return pPrecResult.restric;
            }
        }

        public static async Task CrearPreciosPendientesParaConfirmar(UnitOfWorkEF UoW, int documentoID, InfoPrecioEmpresa _oEmpresa = null)
        {
            try
            {
                var DC = UoW.DC;
                // Only the document type is read. Single throws when the document is missing, and
                // the outer catch wraps that.
                var documento = DC.documento.Where(d => d.id.Equals(documentoID)).Select(d => d.tipodoc).Single();
                InfoPrecioEmpresa InfoPrecEmp;
                if (_oEmpresa != null)
                {
                    InfoPrecEmp = _oEmpresa;
                }
                else
                {
                    InfoPrecEmp = GetInfoPrecioEmpresa(UoW);
                }

                // Lines flagged otroscostos are skipped. Rows are materialized and then grouped in
                // memory, so each item and area pair is processed once even when it is on several
                // lines.
                var docitartx = DC.itart.Where(it => it.documentID.Equals(documentoID) && it.otroscostos == false)
                              .Select(it => new { it.articulo, it.areadatosID }).ToList()
                    .GroupBy(it => new { it.articulo, it.areadatosID })
                    .Select(gArt => new { gArt.Key.articulo, gArt.Key.areadatosID });

                List<string> excLista = new List<string>();
                // Comma-separated list IDs are compared without trimming, so entries must match
                // exactly.
                if (!string.IsNullOrEmpty(documento.updprecioexclulistprecio))
                    excLista = documento.updprecioexclulistprecio.Split(',').ToList();

                foreach (var itart in docitartx)
                {
                    string codigoart = itart.articulo.codigo;
                    // Called for each item before its new entries are added.
                    UtilLogPrecios.EliminarLogPrecioPendiente(UoW, codigoart);
                    var pres = UoW.PrecioRepo.GetPreciosArtResults(codigoart, itart.areadatosID, true);

                    foreach (var Prec in pres)
                    {
                        bool restric = false;
                        if (excLista.Contains(Prec.listprecioID))
                        {
                            restric = true;
                        }

                        // Rows are logged only when their list is excluded or they carry an
                        // automatic percentage; rows with both percentages zero are skipped.
                        if (restric || (Prec.putilidadauto != 0) || (Prec.putilidadauto2 != 0))
                        {
                            logpreciopendiente pl = new logpreciopendiente();
                            pl.fechahora = DateTime.Now;
                            pl.documentID = documentoID;
                            pl.precioID = Prec.id;
                            decimal CmCostoConIva;
                            if (restric)
                            {
                                // Restricted rows keep their current values with percentage 0, and
                                // costoaplicado is left unset.
                                pl.restric = true;
                                pl.precionuevo = Prec.valor.Value;
                                pl.preciomivanuevo = Prec.valormivaincl.Value;
                                pl.putilauto = 0;
                            }
                            else
                            {
                                pl.restric = false;
                                var Precio = DC.precio.SingleOrDefault(p => p.id.Equals(Prec.id));
                                var pPresentac = DC.presentacion.Where(p => p.id == Prec.presentacionID).SingleOrDefault();

                                CmCostoConIva = InventoryUtility.GetUltcostcompra(DC, itart.areadatosID.ToString(), TipoCostoCompra.Promedio, itart.articulo.codigo, null, 1, pPresentac);

                                pl.costoaplicado = CmCostoConIva;
                                // The logged percentage follows the same updprecioputil2 choice
                                // that RecalcularPrecio uses below.
                                pl.putilauto = documento.updprecioputil2 ? Prec.putilidadauto2 : Prec.putilidadauto;

                                (decimal costointerno, decimal valorconiva) = UtilPrecios.RecalcularPrecio(UoW, Precio, CmCostoConIva, InfoPrecEmp, null, documento.updprecioputil2);
                                pl.precionuevo = costointerno;
                                pl.preciomivanuevo = valorconiva;
                            }
                            DC.logpreciopendiente.Add(pl);
                        }
                    }
                }

                // One save covers every added row. A save failure is wrapped twice, so callers see
                // the outer InvalidOperationException with the save error nested inside.
                try
                {
                    await UoW.SaveAsync();
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Error grabando información para log de cambio de precios pendientes.", ex);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error generando precios pendientes para confirmar.", ex);
            }
        }
    }
}
