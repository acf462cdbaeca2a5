/*
 * Totals a sales document from its item lines. CalculoVerticalItart sums line values into taxed,
 * exempt, VAT, consumption-tax, discount and bag-tax figures and writes them onto Documento. It
 * then runs the withholding calculations, derives vrtotal, syncs a lone manual payment line to
 * that total and refreshes payment difference, aggregates, boxes and weight. ProcesarArticulo
 * fills a line from its article, including a VAT rate that a regional entry can override, before
 * pricing and re-totalling. The bulk methods run the horizontal line calculation on every line
 * before the single vertical pass, because the vertical pass only reads line fields as they stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ERP.Entities;

using Fennetix.Common.Serialization;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Core.Extensions;

//Dependencies
using ERP.Core;
using ERP.Constants;

namespace ERP.Sales
{
    using ItartFields = ERP.Constants.DocumentFields.ItartFields;

    public partial class SalesDocument : DocumentBuilderItartBase
    {

        #region Method CalculoVerticalItart

        /// <summary>
        /// Rebuilds every document-level total from the current lines, so any line whose values
        /// changed must already have been recalculated horizontally.
        /// </summary>
        public void CalculoVerticalItart()
        {
            decimal subtotal = default(decimal),
                totaliva = default(decimal),
                totalineafiscal = default(decimal),
                totaldscto = default(decimal),
                totaldto = default(decimal),
                totbase = default(decimal),
                vrimpBolsaClase = default(decimal),
                vrbuaicui = default(decimal),
                vrbono = default(decimal),
                vrgravado = default(decimal),
                vrexcento = default(decimal),
                vrtotalextranjero = default(decimal),
                vripotable = default(decimal);

            // Lines with tipoit 3 are left out of every sum in this loop, and also out of the
            // vribuaicui total taken afterwards.
            foreach (var itart in Documento.itarts.Where(it => it.tipoit != 3))
            {
                vripotable += itart.vrico;
                totaldscto += itart.vrdto;
                totaldto += itart.vrdtoglobal.GetValueOrDefault();
                totbase += itart.vrtotal;
                // A line counts as taxed when its VAT percent is non-zero and as exempt otherwise,
                // so each line's vrtotal lands in exactly one of the two totals.
                vrgravado += itart.piva != decimal.Zero ? itart.vrtotal : decimal.Zero;
                vrexcento += itart.piva == decimal.Zero ? itart.vrtotal : decimal.Zero;

                // tipoit 2 lines still add to the base but not to VAT. VAT under tariff "INC" goes
                // to totalineafiscal, which is added to the payable subtotal on its own instead of
                // being stored in Documento.vriva.
                if (itart.tipoit != 2)
                {
                    totaliva += itart.tarivaID != "INC" ? itart.vriva : decimal.Zero;
                    totalineafiscal += itart.tarivaID == "INC" ? itart.vriva : decimal.Zero;
                }

                // For bonified lines, their VAT may go into vrbuaicui, which is later deducted
                // from the total. When they are treated as gifts, their vrtotal is taken back out
                // of the base, so such a line adds nothing net to the subtotal.
                if (itart.especial.GetValueOrDefault(false))
                {
                    if (SalesCompanySett.AsumirIVAVentaProductoBonificado.Value)
                        vrbuaicui += itart.vriva;

                    if (SalesCompanySett.AplicarProductosBonificadosComoObsequio.Value)
                        totbase -= itart.vrtotal;
                }

                vrtotalextranjero += itart.vrtotalextranjero.GetValueOrDefault();
                vrbono += itart.vringresoredepunto.GetValueOrDefault(Decimal.Zero);

                // Per-product bag tax is applied only for POS invoices and POS returns, and only
                // when the company setting enables it.
                if (InfoClaseDoc == ClasesComprobante.FacturaPOS ||
                    InfoClaseDoc == ClasesComprobante.DevolucionEnVentaPOS)
                    if (SalesCompanySett.CalcularImpuestoALaBolsaAsociadoAUnProducto.Value)
                        // Cálculo por producto sólo en facturas POS
                        AplicarImptoBolsa(itart);

                if (itart.articulo?.grupoctas.clase == ClaseGrupoCtas.ProductosManufacturadosEmpresa.Codigo && !EsCajaIndependiente) {
                    this.CalcularVrImptoIxreTec(itart);
                }

            }

            // With per-product bag tax, the document bag tax is the sum of line taxes whose tax
            // class is 6. Otherwise the value already on Documento is kept.
            if (SalesCompanySett.CalcularImpuestoALaBolsaAsociadoAUnProducto.Value)
                vrimpBolsaClase = ItartImptos.Where(a => a.imptoimpuesto.claseimpuesto.GetValueOrDefault() == 6).Sum(i => i.vrimpuesto);
            else
                vrimpBolsaClase = Documento.vrimpbolsa;

            // This document field is summed from the lines' own vribuaicui and is separate from
            // the local vrbuaicui built from bonified lines.
            Documento.vribuaicui = Itarts.Where(i => i.tipoit != 3).Sum(i => i.vribuaicui);
            Documento.vriva = totaliva;
            Documento.vrgravado = vrgravado;
            Documento.vrexcento = vrexcento;
            Documento.vripocon = vripotable;
            Documento.vrdto = totaldscto;
            Documento.vrdtoglobal = totaldto;
            Documento.vrimpbolsa = vrimpBolsaClase;

            #region vrbono

            if (Documento.vringresoredepunto != vrbono)
                Documento.vringresoredepunto = vrbono;

            // On a gift invoice the base is replaced by the points income. For example, base 100
            // and points 30 give vrbono -70, and the base becomes 30.
            if (Documento.facturaobsequio)
            {
                Documento.vrbono = Documento.vringresoredepunto - totbase;
                totbase += Documento.vrbono.GetValueOrDefault();
            }

            #endregion

            if (Documento.vrsubtotal != totbase)
                Documento.vrsubtotal = totbase;

            // Withholdings are not recalculated for dispatch remissions or their returns, and the
            // deductions below then use whatever values the document already holds.
            if (InfoClaseDoc.Codigo != ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo
                && InfoClaseDoc.Codigo != ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo)
            {
                CalcularReteFte(false);
                CalcularReteIva(false);
                CalcularReteIca(false);
                CalcularReteCREE(false);
            }

            var tmpTotalIva = Documento.vriva;

            // When the document type assumes VAT, the VAT is left out of the payable total,
            // although Documento.vriva still holds it.
            if (TipDoc.aplicaivaasumido)
                tmpTotalIva = 0;

            // Example: vrsubtotal 1000, vrdtoglobal 0, VAT 190, consumption tax 80 and no INC give
            // 1270 before deductions.
            subtotal = Documento.vrsubtotal + Documento.vrdtoglobal + tmpTotalIva + Documento.vripocon + totalineafiscal;

            bool TipoDocRetefuenteAsumida = false,
                terceroIsRegSimple = false;

            TipoDocRetefuenteAsumida = TipDoc.retefuenteasumida;
            terceroIsRegSimple = this.TerceroPrincipal.regimensimpletributacion;

            // Withholding at source and the positive withholding-detail lines are deducted only
            // when none of these conditions holds: company self-withholding, a simple-regime
            // withholding already applied, a document type that assumes it, or a third party in
            // the simple regime.
            if (!Empresa.autorete
                && !AplicoReteFuenteARegSimple
                && !(TipoDocRetefuenteAsumida)
                && !(terceroIsRegSimple))
            {
                subtotal -= Documento.vrretef;
                subtotal -= Documento.itimptoretes
                                     .Where(t => t.vrimpuesto > 0).Sum(t => t.vrimpuesto);
            }

            if (!Empresa.perjuridica)
                subtotal -= Documento.vrretecree;

            subtotal -= Documento.vrretei;

            // With auto-ICA in use, the ICA withholding is not subtracted from the total.
            if (!ParametrosFiscales.UsaAutoICA.Value)
                subtotal -= Documento.vrreteic;

            subtotal -= Documento.vrbomberil;
            subtotal -= vrbuaicui;
            subtotal += Documento.vrfletes;

            Documento.vrtotal = subtotal;

            // DiferenciaContab is added for the purchase/goods-receipt class and subtracted for
            // every other class.
            Documento.vrtotal += DiferenciaContab * (this.InfoClaseDoc.Enumeracion == ClaseComprobanteEnum.CompraOEntradaDeMercancia ? 1 : -1);
            Documento.vrtotal += Documento.vrimpbolsa;
            Documento.vrtotal += Documento.vribuaicui;

            if (Documento.vrtotalextranjero != vrtotalextranjero)
                Documento.vrtotalextranjero = vrtotalextranjero;

            // Payment lines whose voucher is "DIFERENCIA" are excluded. When exactly one other
            // line remains and it has no voucher, its amount follows the new total.
            var itfpagos = Documento.itfpagos.Where(fp => fp.voucher != "DIFERENCIA").ToList();

            if (itfpagos.Count() == 1)
            {
                var fPago = itfpagos.First();

                if (String.IsNullOrEmpty(fPago.voucher))
                { // si la forma de pago no se crea por medio de voucher se iguala el valor al total del documento
                    if (fPago.vrfpago != Documento.vrtotal)
                    {
                        this.SetVrfpago(Documento.vrtotal, fPago, false);
                        OnValorFpagoCambia(fPago.vrfpago);
                    }
                }
            }

            // Runs after the payment sync, so the difference reflects the updated payment amount.
            CalcularDiferenciaVrfpago();

            CalcAgregadosTemp();
            RecalcDtoFinanciero();

            TotalizarCajas();
            TotalizarPeso();

            OnTotalDocChanged();
        }

        #endregion

        /// <summary>
        /// With VAT included, the VAT is the rounded gross (cant × vrunit) minus the base and
        /// consumption tax, and pIva is not used. Otherwise it is base × pIva.ToPercent(), rounded
        /// to 2 decimals, or to whole units when redoniva is set and the rate is non-zero.
        /// </summary>
        public static decimal CalcularVrIvaVenta(decimal cant, decimal vrunit, decimal vrTotalBase, decimal pIva, decimal vrIcoTotal, decimal FactorRedond, bool IvaIncluido, bool redoniva = false)
        {

            decimal vrIva = default(decimal);

            if (IvaIncluido)
            {
                var tmpPrIncIva = vrunit;

                vrIva = MathUtilities.GetRound(cant * tmpPrIncIva, Convert.ToInt32(FactorRedond), FormulasRedondeo.Redondmult.Codigo) - vrTotalBase - vrIcoTotal;
            }
            else
                vrIva = Math.Round(vrTotalBase * pIva.ToPercent(), (redoniva & pIva != 0) ? 0 : 2);

            return vrIva;
        }

        /// <summary>
        /// Recalculates each line with an undefined changed field, then totals the document once.
        /// </summary>
        public void RecalcularTodoValorExtranjero()
        {
            foreach (var it in Itarts)
                CalculoHorzItart(it, ItartFields.Undefined);

            CalculoVerticalItart();
        }

        /// <summary>
        /// The whole part of the packaging quantity gives boxes, and the fraction times the packing
        /// factor gives loose units. For example, 2.5 packs with factor 12 give 2 boxes and 6
        /// units. A line without an article gets zero for both.
        /// </summary>
        public virtual void CalcularCajas(ERP.Entities.itart it)
        {
            decimal cajas = default(decimal);
            decimal undsueltas = default(decimal);

            if (it.articulo != null)
            {
                var embalaje = it.articulo.GetCantEmbalaje(it.cantidad.GetValueOrDefault());
                cajas = Decimal.Truncate(embalaje);
                // The fraction is rounded to 4 decimals before multiplying, so the result is
                // rounded to whole units from a trimmed fraction.
                undsueltas = Decimal.Round(Decimal.Round(embalaje - cajas, 4) * it.articulo.GetFactorEmbalaje());
            }

            it.cajas = cajas;
            it.undsueltas = undsueltas;
        }

        public virtual void CalcularPeso(ERP.Entities.itart it)
        {
            decimal peso = default(decimal);

            if (it.articulo != null)
            {
                var pesoUnd = it.articulo.peso;
                // A null quantity counts as zero. Weight is kept to 3 decimals.
                peso = Decimal.Round(it.cantidad.GetValueOrDefault(0) * pesoUnd, 3);
            }
            it.peso = peso;

        }

        #region  original

        public void TotalizarCajas()
        {

            // Box totals are left untouched when disabled or once separation is confirmed.
            if (!PermiteCalcularCajas) return;

            if (Documento.separacionconfirmada | Documento.estadofludoc == EstadosFludoc.SeparacionConfirmada.Codigo)
                return;

            // Grouping by a constant key collapses all lines that have an article ID into one
            // group. With no such lines, FirstOrDefault gives null, totalcajas becomes null and
            // totalvarios becomes 0. Loose units are converted back to boxes through the packing
            // factor, with a factor of 0 treated as 1.
            var groupedData = Itarts
                    .Where(it => !String.IsNullOrEmpty(it.articuloID))
                    .Select(it => new { it = it, factoembala = it.articulo != null ? it.articulo.GetFactorEmbalaje() : 0 })
                    .GroupBy(a => "constant", a => new { it = a.it, factoembala = a.factoembala })
                    .Select(g => new
                    {
                        cajasC = g.Sum(t => t.it.cajas.GetValueOrDefault()),
                        cajasV = g.Sum(t => t.it.undsueltas.GetValueOrDefault() / (t.factoembala != 0 ? t.factoembala : 1))
                    })
                    .FirstOrDefault();

            Documento.totalcajas = groupedData?.cajasC;

            // totalvarios is not updated while separation has started.
            if (!(Documento.estadofludoc == EstadosFludoc.SeparacionIniciada.Codigo))
            {
                Documento.totalvarios = Decimal.Round(groupedData?.cajasV ?? 0);
            }
        }

        #endregion


        public void TotalizarPeso()
        {
            if (!PermiteTotalizarPeso) return;

            var totalPeso = Itarts.Sum(it => it.peso);

            Documento.peso = totalPeso;
        }

        public void CalcAgregadosTemp()
        {

            if (!PermiteCalcAgregadosTemp)
                return;

            decimal cantPos = default(decimal),
                cantNeg = default(decimal),
                totBruto = default(decimal);

            foreach (var it in Itarts)
            {
                // Quantities are split by the sign of cantidadpres, and zero falls into the
                // negative sum without changing it.
                var inCant = it.cantidadpres;
                if (inCant > decimal.Zero)
                    cantPos += inCant;
                else
                    cantNeg += inCant;

                totBruto += it.vrtotalBruto;
            }

            CantPositiva = cantPos;
            CantNegativa = cantNeg;
            TotalBruto = totBruto;

        }

        /// <summary>
        /// Same sequence as the full foreign-value recalculation: each line horizontally, then one
        /// vertical pass.
        /// </summary>
        public void CalcAgregadosInicialesTemp()
        {

            foreach (var it in Itarts)
                CalculoHorzItart(it, ItartFields.Undefined);

            CalculoVerticalItart();
        }

        public override void ProcesarArticulo(ERP.Entities.itart it, bool Editando = false)
        {


            // The base processing runs first. A line without an article is cleared and
            // recalculated, then the method returns without re-totalling the document.
            base.ProcesarArticulo(it, Editando);

            var art = it.articulo;

            if (art == null)
            {
                this.SetVrprecio(Decimal.Zero, it);
                this.SetPresentacion(null, it);

                it.vrico = Decimal.Zero;
                it.vrcosto = Decimal.Zero;

                CalculoHorzItart(it, ItartFields.Undefined, true);
                return;
            }

            #region Editando

            // Everything below runs only while editing. Otherwise only the base processing and the
            // missing-article branch apply.
            if (Editando)
            {

                if (!string.IsNullOrEmpty(art.ccostoID))
                    it.ccostoID = art.ccostoID;

                if (!SalesCompanySett.AsignarPesoManual.Value)
                    it.peso = art.peso;

                #region IVA

                if (DocNoCalcIva)
                {
                    SetpIva(decimal.Zero, it);
                }
                else
                {
                    decimal iva = new decimal();

                    // A product line (tipoit 0) without a VAT tariff is removed from the document
                    // before the validation exception is raised.
                    if (string.IsNullOrEmpty(art.tarivaID) && it.tipoit == 0)
                    {
                        this.RemoveItart(it);

                        throw new ERP.Core.Exceptions.ValidationException(String.Format("El articulo {0} no tiene una tarifa de iva asignada.", art.codigo));
                    }

                    if (!string.IsNullOrEmpty(art.tarivaID))
                    {
                        iva = art.tariva.piva;

                        if (!string.IsNullOrEmpty(art.tariva.datosextra))
                        {
                            // datosextra holds a JSON list of regional rates. The first entry
                            // whose date range covers today and whose city matches the client's
                            // city replaces the tariff rate.
                            var tmpIvaRegion = JsonSerialization.Deserialize<List<TmpImptoValorImpuestoRegion>>(art.tariva.datosextra)
                                .FirstOrDefault(t => DateTime.Now.Date >= t.FechaDesde & DateTime.Now.Date <= t.FechaHasta && t.CiudadID == Cliente?.ciudadID);

                            if (tmpIvaRegion != null)
                            {
                                iva = tmpIvaRegion.Valor;
                            }
                        }
                    }

                    SetpIva(iva, it);
                }



                it.tarivaID = art.tarivaID;
                it.tareterentaID = art.tareterentaID;

                // A changed consumption-tax unit value triggers a horizontal recalculation for the
                // Vrico field.
                if (it.vricouni != art.impoconsumo)
                {
                    it.vricouni = art.impoconsumo;
                    CalculoHorzItart(it, ItartFields.Vrico);
                }

                #endregion

                it.listprecioID = Documento.listprecioID;

                #region Lista de Precio & Precio Inicial

                // A line whose kit parent bills at kit price, or a kit that does not,
                // skips the base price lookup; so does a service that already has a price.
                var kitPrimo = it.ordenpadre.HasValue ? Itarts.SingleOrDefault(t => t.orden == it.ordenpadre && t.tipoit == (short)itart_tipoit.KIT) : null;

                bool getPrecAscendente = true;

                // The kit lookup above uses SingleOrDefault, which throws if two KIT lines share
                // the parent's orden.
                if (kitPrimo != null && kitPrimo.articulo.facturarconpreciokit)
                    getPrecAscendente = false;

                if (it.tipoit == (short)itart_tipoit.KIT && !(it.articulo.facturarconpreciokit))
                    getPrecAscendente = false;

                if (it.vrprecio != decimal.Zero && (art.tipo == ERP.Constants.TiposArticulo.Servicio.Codigo))
                {
                    getPrecAscendente = false;
                    CalculoHorzItart(it, ItartFields.Vrprecio);
                }


                if (getPrecAscendente)
                    RecalculePrecioBase(it);

                #endregion

                // Re-totals the document once the edited line has been priced.
                CalculoVerticalItart();
            }

            #endregion
        }

        public decimal ObtenerImpoconsumo(string artID)
        {
            return articuloRep.Get(a => a.codigo.Equals(artID)).impoconsumo;
        }

        public void AddItImptoRete(ERP.Entities.itimptorete itImpRet)
        {

            // An entry already in the collection is ignored. One with orden 0 gets the current
            // maximum plus one; for example, existing orders 1 and 3 give 4, and an empty list
            // gives 1.
            if (ItImptoRetes.Contains(itImpRet)) return;

            if (itImpRet.orden == 0)
            {
                var itmayor = ItImptoRetes.Any() ? ItImptoRetes.Max(its => its.orden) : 0;
                itImpRet.orden = itmayor + 1;
            }

            // The entry is added to both the document collection and the repository, so removal
            // has to undo both.
            base.Documento.itimptoretes.Add(itImpRet);
            ItImptoReteRep.Add(itImpRet);
            itImpRet.documento = Documento;


            OnDetailChanged(DetailChangeType.Add, itImpRet);

            itImpRet.empresaID = Documento.empresaID;
        }

        public virtual void RemoveItImptoRete(ERP.Entities.itimptorete itImpRet, bool totalize = true)
        {
            if (itImpRet == null)
                return;

            // Entries in the IgnoreChangesAndNew state are left in place. Unchanged entries are
            // detached rather than removed, and the document is re-totalled unless totalize is
            // false.
            if (ItImptoReteRep.GetRepositoryEntityState(itImpRet) == RepositoryEntityState.IgnoreChangesAndNew)
                return;

            base.Documento.itimptoretes.Remove(itImpRet);
            itImpRet.documentoID = -1;

            if (ItImptoReteRep.GetRepositoryEntityState(itImpRet) == RepositoryEntityState.Unchanged)
                ItImptoReteRep.Detach(itImpRet);
            else
                ItImptoReteRep.Remove(itImpRet);

            OnDetailChanged(DetailChangeType.Remove, itImpRet);

            if (totalize)
                CalculoVerticalItart();
        }
    }
}
