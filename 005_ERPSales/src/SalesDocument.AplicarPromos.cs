/*
 * Applies a sales document's promotions to its item lines. It resets gift lines, then sets special
 * discounts, VAT-free-day rates, loyalty points, discount caps and raffle entries item by item,
 * and finally adds or enlarges gift lines for in-kind promos. The public sync and async entry
 * points filter the cached PromosVigentes down to the promos valid for the document, or for one
 * item, and pass them to one shared private routine. CargarPromocionesVigentesEnCache fills
 * PromosVigentes when it is still null or when a reload is requested. The shared routine keeps
 * PermiteCalcAgregadosTemp false while it runs and sets it back to true in its finally block.
 */
using ERP.Core;
using ERP.DAL.Repositories;
using ERP.Core.Exceptions;
using ERP.DAL;
using ERP.Integration.Core.External;
using Fennetix.Common.Data.Core.Repositories;
using ERP.Resources.Texts;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using ERP.Core.Sales.DataTransfer;
using Fennetix.Common.Synchronization.Provider;
using ERP.Core.Audit;
using ERP.Core.Kits;
using System.Collections.Concurrent;
using ERP.Constants;
using ERP.Entities;
using ERP.Entities.AccessTracking;
using ERP.Entities.Interfaces;
using ERP.Entities.Results.Lists;
using Microsoft.EntityFrameworkCore;
using ERP.Entities.Results.Sales.Promotions;
using System.Text.Json;

namespace ERP.Sales
{
    public partial class SalesDocument : DocumentBuilderItartBase
    {
        /// <summary>
        /// Runs the whole promo pass with an already filtered promo list. When itUnico is given,
        /// only that item is processed and only the promo kind named by tipoPromoItUnico is
        /// applied; otherwise every item and all five kinds are handled.
        /// </summary>
        private void CommonAplicarPromosyPuntos(List<PromocionResult> PromosAplicablesAdoc, itart itUnico = null, string tipoPromoItUnico = null)
        {

            // Repeats the check made by the public callers, so the routine makes no change when
            // the document is not in a state to take promos.
            if (!IsValidApplyPromos()) return;

            try
            {
                // Stays false for the whole pass; the finally block sets it back to true on
                // success and on any exception.
                PermiteCalcAgregadosTemp = false;

                #region pongo en 0 los articulos especiales - asi se resetean las promos de especial. Si tienen tope del 100% quedan con 0
                // Gift (especial) lines are reset on a full run, or on a single-item run only when
                // it applies in-kind promos. ToList takes a copy first, so RemoveItart can change
                // Itarts while the loop runs.
                foreach (itart it in Itarts.Where(it => it.especial.GetValueOrDefault() && (itUnico == null || tipoPromoItUnico == TipoPromocion.Especie.Codigo)).ToList())
                {
                    // When this setting is on, gift lines that carry a promo record are deleted
                    // outright; gift lines without one are kept as they are.
                    if (ElimItemsEspecialAlAplicarPromos)
                    {
                        if (!string.IsNullOrEmpty(it.promosaplicadas))
                            RemoveItart(it, bEliminarDefinitivamente: true);
                    }
                    else
                    {
                        // The current quantity is saved in vrvalor1 so the in-kind step can cap a
                        // re-added quantity on an already tracked line. Lines made by a promo are
                        // then set to zero quantity and zero special discount.
                        it.vrvalor1 = it.cantidadpres;
                        if (!string.IsNullOrEmpty(it.promosaplicadas))
                        {
                            SetCantidadPres(decimal.Zero, it, true);
                            SetPdtoEspecial(decimal.Zero, it, true);
                        }
                    }

                }
                #endregion

                // A full run applies discounts, raffles, in-kind gifts, points and caps together.
                bool deboAplicarDtosE = true, deboAplicarSorteo = true, deboAplicarEspecie = true, deboAplicarPuntos = true, deboAplicarTopes = true;

                if (itUnico != null)
                {
                    // A single-item run must name its promo kind. This ArgumentNullException is
                    // thrown inside the try, so the general catch below wraps it.
                    if (String.IsNullOrEmpty(tipoPromoItUnico))
                        throw new ArgumentNullException("tipoPromoItUnico", "El parametro tipoPromoItUnico debe especificarse para un item único");


                    // Only the flag that matches tipoPromoItUnico stays true; an unrecognised code
                    // leaves all five false.
                    deboAplicarTopes = tipoPromoItUnico == TipoPromocion.TopeDtoManual.Codigo;
                    deboAplicarDtosE = tipoPromoItUnico == TipoPromocion.Descuentos.Codigo;
                    deboAplicarEspecie = tipoPromoItUnico == TipoPromocion.Especie.Codigo;
                    deboAplicarPuntos = tipoPromoItUnico == TipoPromocion.Puntos.Codigo;
                    deboAplicarSorteo = tipoPromoItUnico == TipoPromocion.Sorteos.Codigo;

                }

                // Each promo kind is split into an accumulable list and a non-accumulable list. A
                // kind that is switched off gets an empty list, so its per-item loops below do
                // nothing.
                List<PromocionResult> promosValidasAcumDescuentosE = deboAplicarDtosE ? GetPromosXTipoAcum(TipoPromocion.Descuentos.Codigo, true, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();
                List<PromocionResult> promosValidasNoAcumDescuentosE = deboAplicarDtosE ? GetPromosXTipoAcum(TipoPromocion.Descuentos.Codigo, false, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();
                // Points are summed over every processed item and are written to the document only
                // on a full run.
                decimal vrTotalPuntos = 0;
                List<PromocionResult> promosValidasAcumPuntos = deboAplicarPuntos ? GetPromosXTipoAcum(TipoPromocion.Puntos.Codigo, true, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();
                List<PromocionResult> promosValidasNoAcumPuntos = deboAplicarPuntos ? GetPromosXTipoAcum(TipoPromocion.Puntos.Codigo, false, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();
                // Cap promos come in both lists, but the accumulable list is only used in the skip
                // test inside the item loop; only the non-accumulable one sets an actual cap.
                List<PromocionResult> promosValidasAcumdtoenimpteporarticulo = deboAplicarTopes ? GetPromosXTipoAcum(TipoPromocion.TopeDtoManual.Codigo, true, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();
                List<PromocionResult> promosValidasNonAcumdtoenimpteporarticulo = deboAplicarTopes ? GetPromosXTipoAcum(TipoPromocion.TopeDtoManual.Codigo, false, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();

                // Raffle entries are rebuilt from scratch on every run that applies raffles, so
                // entries from an earlier run cannot remain.
                if (deboAplicarSorteo)
                    SorteosGenerados.Clear();
                List<PromocionResult> promosValidasAcumSorteo = deboAplicarSorteo ? GetPromosXTipoAcum(TipoPromocion.Sorteos.Codigo, true, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();
                List<PromocionResult> promosValidasNoAcumSorteo = deboAplicarSorteo ? GetPromosXTipoAcum(TipoPromocion.Sorteos.Codigo, false, PromosAplicablesAdoc).ToList() : Enumerable.Empty<PromocionResult>().ToList();

                // A single item is wrapped as a one-element sequence so the same loop serves both
                // cases; the in-kind step later receives the same sequence.
                IEnumerable<itart> itartsAProcesar = null;
                if (itUnico == null)
                {
                    itartsAProcesar = Itarts;
                }
                else
                {
                    itartsAProcesar = Enumerable.Repeat(itUnico, 1);
                }

                // Service lines and electronic-change lines are never touched by promos, not even
                // by the VAT reset.
                foreach (itart it in itartsAProcesar.Where(it => it.tipoit != TipoItArt.Serivicio && it.tipoit != TipoItArt.VueltoElectronico))
                {
                    #region restablezco el iva del articulo antes de aplicar promos
                    // Restores the article's own VAT rate before promos run, unless the document
                    // does not compute VAT. This undoes a zero rate left by an earlier
                    // VAT-free-day run.
                    if (it.piva != it.articulo.tariva.piva && !DocNoCalcIva)
                        SetpIva(it.articulo.tariva.piva, it, true);
                    #endregion

                    // Gift lines skip all per-item promo logic; they are handled only by the reset
                    // above and the in-kind step below.
                    if (!it.especial.GetValueOrDefault())
                    {
                        it.promosaplicadas = null; //Resetea las que estuvieran antes de agregar nuevas/recalcular

                        #region el descto x promo no incluye comisiones por los topes x tipo de articulos d promos//

                        // A line with a manual discount is left alone when no cap promos are
                        // loaded. Example: pdto 5 with both cap lists empty means the item is
                        // skipped, and its promosaplicadas stays null because it was cleared just
                        // above.
                        if (it.pdto != 0 && (!promosValidasAcumdtoenimpteporarticulo.Any() & !promosValidasNonAcumdtoenimpteporarticulo.Any())) continue;

                        // Clears the old special discount before it is recomputed, but only on
                        // runs that apply discount promos.
                        if (deboAplicarDtosE)
                            if (it.pdtoe.GetValueOrDefault() != 0) SetPdtoEspecial(0, it, false);

                        #endregion

                        #region aplicar promociones

                        // Lines flagged to skip promos get no discount, points, cap or raffle;
                        // their promo record has already been cleared.
                        if (it.noaplicarpromos == true) continue;

                        // lstArtPromos and promosAplicadas grow together. vrDto sums the benefits,
                        // read as percentages or, when dtocomovalor is set, as an amount off the
                        // unit price.
                        List<string> lstArtPromos = new List<string>();
                        decimal vrDto = 0;
                        bool dtoComoValordelDto = false;
                        List<PromoAplicada> promosAplicadas = new List<PromoAplicada>();

                        #region promos acumulables
                        // Every valid accumulable discount adds to vrDto and to the record.
                        // Example: promos of 10 and 5 on a net total of 200 give vrDto 15 and
                        // records of 20.00 and 10.00. The last promo's dtocomovalor flag wins.
                        foreach (PromocionResult p in GetPromosValidasParaArt(it.articulo, it, promosValidasAcumDescuentosE))
                        {
                            lstArtPromos.Add(p.id.ToString());
                            vrDto += p.VrVeneficioDefinitivo;
                            // The id that was just added is parsed back to an int to fill PromoId.
                            var lastRwOrig = lstArtPromos.LastOrDefault();
                            // Guardar la información de la promoción aplicada
                            promosAplicadas.Add(new PromoAplicada
                            {
                                PromoId = Convert.ToInt32(lastRwOrig),  // ID de la promoción aplicada
                                VrDtoArticulo = Math.Round(it.VrNetoTotal * (p.VrVeneficioDefinitivo / 100), 2), // Descuento aplicado
                                PDtoArticulo = p.VrVeneficioDefinitivo, // Porcentaje de descuento
                                VrBaseArticulo = it.VrNetoTotal // Precio base del artículo
                            });
                            dtoComoValordelDto = p.CondicionDefinitiva.dtocomovalor;
                        }
                        #endregion

                        #region promos no acumulables
                        //agregamos promo no acumulable (siempre tienen q venir filtradas)
                        PromocionResult tempPromo = GetPromosValidasParaArt(it.articulo, it, promosValidasNoAcumDescuentosE).FirstOrDefault();
                        // Only the first valid non-accumulable discount is used. Its benefit is
                        // added on top of the accumulable total, and its dtocomovalor flag
                        // overrides any earlier one.
                        if (tempPromo != null)
                        {
                            lstArtPromos.Add(tempPromo.id.ToString());
                            vrDto += tempPromo.VrVeneficioDefinitivo;

                            dtoComoValordelDto = tempPromo.CondicionDefinitiva.dtocomovalor;

                            //si es no acumulable ponemos en barra el dto aplicado segun la promo aplicada no acumulable
                            var lastRwOrig = lstArtPromos.LastOrDefault();
                            // Guardar la información de la promoción aplicada
                            promosAplicadas.Add(new PromoAplicada
                            {
                                PromoId = Convert.ToInt32(lastRwOrig),  // ID de la promoción aplicada
                                VrDtoArticulo = Math.Round(it.VrNetoTotal * (tempPromo.VrVeneficioDefinitivo / 100), 2), // Descuento aplicado
                                PDtoArticulo = tempPromo.VrVeneficioDefinitivo, // Porcentaje de descuento
                                VrBaseArticulo = it.VrNetoTotal // Precio base del artículo
                            });
                        }
                        #endregion

                        if (deboAplicarDtosE)
                        {
                            // Aplica iva 0 al item en caso que el art tenga la promo de 'Dias sin iva'
                            bool esPromoDiaSinIva = false;
                            // The VAT-free-day case applies only when the parameter names a promo
                            // group and the chosen non-accumulable promo belongs to it. With no
                            // non-accumulable promo, tempPromo?.grupopromoID is null and never
                            // matches. A non-numeric parameter makes Convert.ToInt32 throw, and
                            // the general catch wraps the exception.
                            if (!string.IsNullOrEmpty(ParametrosEspeciales.GrupoPromoDiaSinIva.Value))
                            {
                                if (Convert.ToInt32(ParametrosEspeciales.GrupoPromoDiaSinIva.Value) == tempPromo?.grupopromoID)
                                {
                                    esPromoDiaSinIva = true;

                                    var cumpleCantidad = true;
                                    // A limit of zero means no limit. Example: montocant 3 with a
                                    // quantity of 4 keeps the normal VAT, yet the flag stays true,
                                    // so no special discount is set either.
                                    if (tempPromo.CondicionDefinitiva.montocant != 0 && it.cantidad > tempPromo.CondicionDefinitiva.montocant)
                                    {
                                        cumpleCantidad = false;
                                    }

                                    var cumpleMontoValor = true;
                                    if (tempPromo.CondicionDefinitiva.montovalor != 0 && it.vrtotal > tempPromo.CondicionDefinitiva.montovalor)
                                    {
                                        cumpleMontoValor = false;
                                    }

                                    if (cumpleCantidad && cumpleMontoValor)
                                    {
                                        SetpIva(0, it, true);
                                    }
                                }
                            }

                            // With dtoComoValor, vrDto is taken off the unit price: a price of 100
                            // and vrDto 30 give a special unit price of 70, and anything past the
                            // price floors at 0. Otherwise vrDto is a percentage and is written
                            // only when it changed.
                            if (!esPromoDiaSinIva)
                            {
                                //Continuamos con la ejecución inicial
                                if (dtoComoValordelDto)
                                {
                                    decimal vrDtoEspecial = it.vrprecio - vrDto;
                                    vrDtoEspecial = vrDtoEspecial < 0 ? 0 : vrDtoEspecial;
                                    SetVrUnitDtoEspecial(vrDtoEspecial, it, false);
                                }
                                else
                                {
                                    if (it.pdtoe.GetValueOrDefault() != vrDto) SetPdtoEspecial(vrDto, it, false);
                                }
                            }

                        }

                        // The record is stored as compact JSON. Lines with no discount promo keep
                        // the null set at the start of their loop.
                        if (lstArtPromos.Any())
                        {
                            // Serializar la lista de promociones aplicadas al artículo
                            it.promosaplicadas = JsonSerializer.Serialize(promosAplicadas, new JsonSerializerOptions
                            {
                                WriteIndented = false
                            });
                        }

                        #region Agregar puntos
                        // Points are (vrtotal + vriva + vrico) / montovalor × vrveneficio.
                        // Example: 250 with taxes, montovalor 50 and benefit 2 give 10 points.
                        // Promos whose montovalor is zero or less are skipped, which also keeps
                        // the division defined.
                        foreach (PromocionResult p in GetPromosValidasParaArt(it.articulo, it, promosValidasAcumPuntos))
                        {
                            if (p.CondicionDefinitiva.montovalor > 0)
                                vrTotalPuntos += ((it.vrtotal + it.vriva + it.vrico) / p.CondicionDefinitiva.montovalor) * p.CondicionDefinitiva.vrveneficio;
                        }


                        // Only the first valid non-accumulable points promo adds points to this
                        // item.
                        var tempPromoPuntos = GetPromosValidasParaArt(it.articulo, it, promosValidasNoAcumPuntos).FirstOrDefault();
                        if (tempPromoPuntos != null && tempPromoPuntos.CondicionDefinitiva.montovalor > 0) //Ya viene un elemento o ninguno, ya que si dos promos tienen los mismos articulos especificados, siempre se usara la primera promo ingreasada
                            vrTotalPuntos += ((it.vrtotal + it.vriva + it.vrico) / tempPromoPuntos.CondicionDefinitiva.montovalor) * tempPromoPuntos.CondicionDefinitiva.vrveneficio;
                        #endregion

                        /*aplica el tope de descuento para pedidos, cotizaciones y ventas*/
                        if (InfoClaseDoc.Codigo == ClasesComprobante.Pedido.Codigo | InfoClaseDoc.Codigo == ClasesComprobante.Cotizacion.Codigo || ClasesComprobante.GrupoVentas.Contains(InfoClaseDoc.Codigo))
                        {
                            // This runs only for orders, quotations and sales-group document
                            // classes. The manual discount pdto is limited by the first valid
                            // non-accumulable cap promo's benefit.
                            if (deboAplicarTopes)
                            {
                                decimal vrTope = 0;

                                var temPromoTopeDto = GetPromosValidasParaArt(it.articulo, it, promosValidasNonAcumdtoenimpteporarticulo).FirstOrDefault(); //Ya viene un elemento o ninguno, ya que si dos promos tienen los mismos articulos especificados, siempre se usara la primera promo ingreasada
                                if (temPromoTopeDto != null)
                                {
                                    vrTope = temPromoTopeDto.VrVeneficioDefinitivo;
                                    // An absolute cap limits the size and keeps the sign: pdto -15
                                    // with a cap of 10 becomes -10. Otherwise only a positive
                                    // discount above the cap is lowered, so -15 stays as it is.
                                    if (temPromoTopeDto.CondicionDefinitiva.descuentoabsoluto)
                                    {
                                        if (Math.Abs(it.pdto) > vrTope)
                                        {
                                            if (it.pdto < 0)
                                                SetPdto(-vrTope, it, false);
                                            else
                                                SetPdto(vrTope, it, false);
                                        }
                                    }
                                    else
                                    {
                                        if (it.pdto > vrTope)
                                            SetPdto(vrTope, it, false);
                                    }
                                }


                            }

                        }

                        #region Verificar Sorteos Acumulatvoss
                        // SorteosGenerados holds one entry per promo id, and SingleOrDefault
                        // relies on that. The benefit uses the document total, not the item's, and
                        // is overwritten rather than added, so several matching items still give
                        // one value. Example: total 1030, montovalor 100, benefit 1 gives 10.3,
                        // truncated to 10.
                        foreach (PromocionResult p in GetPromosValidasParaArt(it.articulo, it, promosValidasAcumSorteo))
                        {
                            if (p.CondicionDefinitiva.montovalor > 0)
                            {
                                var sorteo = SorteosGenerados.SingleOrDefault(s => s.id == p.id);

                                if (sorteo == null)
                                {
                                    sorteo = new PromoSorteoResult()
                                    {
                                        id = p.id,
                                        nompromo = p.nombre,
                                        nomcampaña = p.GrupoPromoResult.nombre,
                                        vrbeneficiototal = 0,
                                        fechainicio = p.fdesde,
                                        fechafin = p.fhasta
                                    };

                                    SorteosGenerados.Add(sorteo);
                                }

                                sorteo.vrbeneficiototal = decimal.Truncate((Documento.vrtotal / p.CondicionDefinitiva.montovalor) * p.CondicionDefinitiva.vrveneficio);
                            }
                        }
                        #endregion

                        #region verificar Sorteos No Acumulativos
                        // This works like the accumulable raffles, but only the first valid
                        // non-accumulable raffle promo per item is used.
                        var PromoSorteoNoAcum = GetPromosValidasParaArt(it.articulo, it, promosValidasNoAcumSorteo).FirstOrDefault(); //Ya viene un elemento o ninguno, ya que si dos promos tienen los mismos articulos especificados, siempre se usara la primera promo ingreasada
                        if (PromoSorteoNoAcum != null)
                        {
                            if (PromoSorteoNoAcum.CondicionDefinitiva.montovalor > 0)
                            {
                                var sorteo = SorteosGenerados.SingleOrDefault(s => s.id == PromoSorteoNoAcum.id);

                                if (sorteo == null)
                                {
                                    sorteo = new PromoSorteoResult()
                                    {
                                        id = PromoSorteoNoAcum.id,
                                        nompromo = PromoSorteoNoAcum.nombre,
                                        nomcampaña = PromoSorteoNoAcum.GrupoPromoResult.nombre,
                                        vrbeneficiototal = 0,
                                        fechainicio = PromoSorteoNoAcum.fdesde,
                                        fechafin = PromoSorteoNoAcum.fhasta
                                    };

                                    SorteosGenerados.Add(sorteo);
                                }

                                sorteo.vrbeneficiototal = Decimal.Truncate((Documento.vrtotal / PromoSorteoNoAcum.CondicionDefinitiva.montovalor) * PromoSorteoNoAcum.CondicionDefinitiva.vrveneficio);
                            }
                        }
                        #endregion

                        #endregion

                    }
                }

                #region aplicar articulos regalo por condicion de promo especial
                // Runs once after the per-item pass, before points are stored and before gift
                // quantities are worked out.
                this.CalculoVerticalItart();

                // Points are truncated to an int. Single-item runs leave the document's points
                // unchanged, since their sum covers one item only.
                if (itUnico == null)
                    Documento.puntos = (int)vrTotalPuntos;

                if (deboAplicarEspecie)
                {
                    // In-kind promos are taken without an accumulable split; a promo with no
                    // CondicionDefinitiva is skipped.
                    foreach (PromocionResult promo in GetPromosXTipo(TipoPromocion.Especie.Codigo, PromosAplicablesAdoc))
                    {

                        CondicionPromoResult condicionesPromo = promo.CondicionDefinitiva;
                        if (condicionesPromo != null)
                        {

                            // A count of zero means no gift. Otherwise the gift quantity is
                            // vrveneficio times the count: 1 free unit, met 3 times, gives 3.
                            int cantDeVecesAValidarCondicion = ObtenerVecesCondicionPromo(condicionesPromo);
                            if (cantDeVecesAValidarCondicion > 0)
                            {
                                decimal cantidadArtGratis = condicionesPromo.vrveneficio * cantDeVecesAValidarCondicion;

                                //Busco el articulo que se debe regalar y si no existe en el docuemnto uso el que vino de FE
                                Dictionary<string, int> condArtIdCantidadMap = new Dictionary<string, int>();
                                
                                // The map pairs an article id with its gift quantity. When the
                                // used article is to be rewarded, GetArtsIdBonificados builds the
                                // map from the processed items; otherwise it holds the promo's one
                                // article, with the quantity cast to int, which drops any
                                // fraction.
                                if (condicionesPromo.bonificararticulousado)
                                {
                                    condArtIdCantidadMap = GetArtsIdBonificados(promo,itartsAProcesar);
                                }
                                else
                                {
                                    condArtIdCantidadMap.Add(condicionesPromo.articuloID, (int)cantidadArtGratis);
                                }

                                foreach (var item in condArtIdCantidadMap)
                                {
                                    // Looks for a gift line of this article that already carries a
                                    // promo record, so a repeated gift enlarges that line instead
                                    // of adding another.
                                    itart tempIt = Itarts.FirstOrDefault(itesp => itesp.especial.GetValueOrDefault(false) && itesp.articuloID == item.Key && !string.IsNullOrEmpty(itesp.promosaplicadas));

                                    // Each map entry brings its own quantity in the
                                    // rewarded-article case; otherwise the shared computed
                                    // quantity is used.
                                    cantidadArtGratis = condicionesPromo.bonificararticulousado ? item.Value : cantidadArtGratis;

                                    #region encontro el item, se suma
                                    if (tempIt != null)
                                    {
                                        // The gift quantity is added to the line's current one: 2
                                        // plus 3 gives 5.
                                        decimal cantidadVieja = tempIt.cantidad.Value;
                                        decimal cantidadNuevaTotal = cantidadVieja + cantidadArtGratis;

                                        // A non-null vrvalor1 marks a line that was reset at the
                                        // top of this run. For a line that is not newly added, the
                                        // total is capped at that saved quantity (saved 4, new 5
                                        // gives 4). vrvalor1 is then cleared, so the cap is used
                                        // only once.
                                        if (tempIt.vrvalor1 != null)
                                        {
                                            if (OC.Entry(tempIt).State != EntityState.Added && cantidadNuevaTotal > tempIt.vrvalor1)
                                                cantidadNuevaTotal = tempIt.vrvalor1.Value; // al modificar el dtdt, la cantidad facturada del item no debe superar la cantidad de factura original del item

                                            if (tempIt.cantidadsugerida == cantidadNuevaTotal)
                                                tempIt.cantidadsugerida = null;

                                            tempIt.vrvalor1 = null;
                                        }
                                        
                                        // The promo's record is appended only once per promo id,
                                        // so running the same promo again does not duplicate it.
                                        if (!string.IsNullOrEmpty(tempIt.promosaplicadas))
                                        {
                                            List<PromoAplicada> lstPromocionesApp = JsonSerializer.Deserialize<List<PromoAplicada>>(tempIt.promosaplicadas) ?? new List<PromoAplicada>();
                                            
                                            // Verificar si ya existe la promoción con PromoId igual a promo.id
                                            if (!lstPromocionesApp.Any(p => p.PromoId == promo.id))
                                            {
                                                // Crear el objeto PromoAplicada
                                                lstPromocionesApp.Add(new PromoAplicada{
                                                    PromoId = promo.id,  // ID de la promoción aplicada
                                                    VrDtoArticulo = tempIt.vrdto,
                                                    PDtoArticulo = tempIt.pdtoe, // Porcentaje de descuento
                                                    VrBaseArticulo = tempIt.VrNetoTotal
                                                });

                                                // Serializar la lista y agregarla a la propiedad promosaplicadas
                                                tempIt.promosaplicadas = JsonSerializer.Serialize(lstPromocionesApp, new JsonSerializerOptions
                                                {
                                                    WriteIndented = false
                                                });
                                            }
                                        }
                                        
                                        SetCantidadPres(cantidadNuevaTotal, tempIt, true);
                                    }
                                    #endregion

                                    #region no encontro el item, se crea uno nuevo
                                    else
                                    {
                                        // A new gift line is created with quantity 1 and no price
                                        // list, marked special, and then set to the full gift
                                        // quantity from the map.
                                        string tempArt = item.Key;
                                        decimal tempCantidad = 1;
                                        int? tempPrecioLista = null;

                                        var itnuevo = CreateItart(tempArt, tempCantidad, tempPrecioLista);
                                        SetEspecial(itnuevo);
                                        SetCantidadPres(item.Value, itnuevo, true);

                                        // A non-zero variant that is not yet loaded is fetched; if
                                        // it cannot be found, an ApplicationException is thrown,
                                        // and the general catch wraps it.
                                        itnuevo.articulobasevarianteID = condicionesPromo.articulobasevarianteID;

                                        //65768
                                        if (itnuevo.articulobasevarianteID != 0 && !ArticulosBaseVariantes.Any(t => t.id == itnuevo.articulobasevarianteID))
                                        {
                                            articulobase variante = articulobaseRep.GetById(itnuevo.articulobasevarianteID);
                                            if (variante == null)
                                                throw new ApplicationException("No se encontró el articulo variante para la");

                                            ArticulosBaseVariantes.Add(variante);
                                        }

                                        // The new line's first record is built from the discount
                                        // values it has just after creation.
                                        List<PromoAplicada> promosAplicadas = new List<PromoAplicada>{new(){
                                            PromoId = promo.id,  // ID de la promoción aplicada
                                            VrDtoArticulo = itnuevo.vrdto,
                                            PDtoArticulo = itnuevo.pdtoe, // Porcentaje de descuento
                                            VrBaseArticulo = itnuevo.VrNetoTotal
                                        }};
                                        
                                        // promosaplicadas is filled before AddItart, so the line
                                        // meets the lookup condition that gift lines are later
                                        // matched by.
                                        itnuevo.promosaplicadas = JsonSerializer.Serialize(promosAplicadas, new JsonSerializerOptions
                                        {
                                            WriteIndented = false
                                        });
                                        
                                        AddItart(itnuevo, true, false, true, null);
                                    }
                                    #endregion

                                }
                            }
                        }
                    }
                }

                #endregion

                // Marks the document as having had promos applied, after both the item pass and
                // the gift step have finished.
                this.PromocionesAplicadas = true;

                // Loads in one query the article variants that item lines refer to but that are
                // not yet in ArticulosBaseVariantes, including those of new gift lines.
                List<long> listadoIds = Itarts.Select(i => i.articulobasevarianteID).ToList();
                List<long> articulosVariantesIds = ArticulosBaseVariantes.Select(t => t.id).ToList();
                IEnumerable<long> articulosvariantesSincargarIds = listadoIds.Where(t => !articulosVariantesIds.Contains(t));
                ArticulosBaseVariantes.AddRange(articulobaseRep.GetQuery(a => articulosvariantesSincargarIds.Contains(a.id)).ToList());
            }
            catch (ERP.Core.Exceptions.ValidationException ex)
            {
                // Validation exceptions propagate unwrapped; every other exception is wrapped with
                // a generic message and kept as the inner exception.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception("Error aplicando promociones", ex);
            }
            finally
            {
                // Sets the flag back to true whether the pass succeeded or threw.
                PermiteCalcAgregadosTemp = true;
            }
        }

        /// <summary>
        /// Se aplican las promos vigentes en el momento en que se manda a llamar este método
        /// </summary>
        /// <param name="itUnico"></param>
        /// <param name="tipoPromoItUnico"></param>
        public void AplicarPromosyPuntos(itart itUnico = null, string tipoPromoItUnico = null)
        {
            // Filters the cached PromosVigentes to the promos valid for the document, or for
            // itUnico, and runs the shared routine with them.
            if (!IsValidApplyPromos()) return;

            // This empty list is replaced by the filter result on the next line.
            List<PromocionResult> PromosAplicablesAdoc = new List<PromocionResult>();
          
            PromosAplicablesAdoc = GetPromocionesValidasParaDoc(itUnico, this.PromosVigentes);

            CommonAplicarPromosyPuntos(PromosAplicablesAdoc, itUnico, tipoPromoItUnico);
        }

        /// <summary>
        /// Se aplican las promos vigentes en el momento en que se manda a llamar este método
        /// </summary>
        /// <param name="itUnico"></param>
        /// <param name="tipoPromoItUnico"></param>
        public async Task AplicarPromosyPuntosAsync(itart itUnico = null, string tipoPromoItUnico = null)
        {
            // Same as the sync version, except the promo filtering is awaited.
            if (!IsValidApplyPromos()) return;

            List<PromocionResult> PromosAplicablesAdoc = new List<PromocionResult>();
            
            PromosAplicablesAdoc = await GetPromocionesValidasParaDocAsync(itUnico, PromosVigentes);
            
            CommonAplicarPromosyPuntos(PromosAplicablesAdoc, itUnico, tipoPromoItUnico);
        }

        /// <summary>
        /// Loads the promos in force into PromosVigentes, which both entry points read.
        /// </summary>
        public async Task CargarPromocionesVigentesEnCache(DateTime? fecha = null, bool recargar = false)
        {
            // Loads only when nothing is cached yet or a reload is requested, so repeated calls
            // reuse the cached list.
            if (this.PromosVigentes == null | recargar)
            {
                if (!fecha.HasValue)
                {
                    // With no date given, the document's own date is used, together with the hour
                    // from GetHoraValida.
                    fecha = this.Documento.fecha;
                }

                var hora = GetHoraValida();

                try
                {
                    // The repository returns the promos in force for that date and hour; any
                    // exception from it reaches the caller.
                    PromosVigentes = await promocionRep.GetPromocionesVigentesAsync(fecha.Value, hora);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
