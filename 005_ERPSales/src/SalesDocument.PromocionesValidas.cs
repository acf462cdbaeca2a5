/*
 * Narrows the promotions in force to those that apply to the sales document and picks, for each
 * one, the first condition it meets. It also counts how many times a condition is met from cached
 * line totals, and enforces discount caps on manually discounted lines.
 * GetPromocionesValidasParaDoc and its async twin read promotions by document date and valid hour
 * when none are passed, then hand them to GetCommonInternalPromocionesValidasParaDoc. That method
 * keeps promotions whose article rows match the document, then calls EsValidaPromocionParaDoc on
 * each one. EsValidaPromocionParaDoc resets the promotion's chosen condition, benefit value and
 * totals before testing conditions. ValidarTopesDescuento relies on the benefit values that pass
 * sets.
 */
using ERP.Constants;
using ERP.Core;
using ERP.Core.DAO;
using ERP.Core.Exceptions;
using ERP.Core.Service;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Sales.Promotions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ERP.Sales
{
    public partial class SalesDocument
    {
        #region Promociones
        public List<PromocionResult> GetCommonInternalPromocionesValidasParaDoc(List<PromocionResult> promosVigentes, itart itUnico = null)
        {
            var doc = Documento;
            GetHoraValida();

            // In single-item mode the article id is always put in the sequence. The other keys use
            // a repeat count of 0 when the value is empty, so an empty brand, line or price list
            // never matches a promotion row.
            var artsID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault()).Select(it => it.articuloID).Distinct() : Enumerable.Repeat(itUnico.articuloID, 1);
            var marcsID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault() && !string.IsNullOrEmpty(it.articulo.marcaID)).Select(it => it.articulo.marcaID).Distinct() : Enumerable.Repeat(itUnico.articulo.marcaID, !string.IsNullOrEmpty(itUnico.articulo.marcaID) ? 1 : 0);
            var linesID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault() && !string.IsNullOrEmpty(it.articulo.lineaID)).Select(it => it.articulo.lineaID).Distinct() : Enumerable.Repeat(itUnico.articulo.lineaID, !string.IsNullOrEmpty(itUnico.articulo.lineaID) ? 1 : 0);
            var listasdeprecioDocumentoID = itUnico == null ? doc.itarts.Where(it => !it.especial.GetValueOrDefault() && !string.IsNullOrEmpty(it.listprecioID)).Select(it => it.listprecioID).Distinct() : Enumerable.Repeat(itUnico.listprecioID, !string.IsNullOrEmpty(itUnico.listprecioID) ? 1 : 0);
            // Collects group objects rather than ids, because each group is expanded into the id
            // list from GetJerarqIds below.
            var grupos = itUnico != null
                ? Enumerable.Repeat(itUnico.articulo.grupo, !string.IsNullOrEmpty(itUnico.articulo.grupoID) ? 1 : 0)
                : doc.itarts.Where(it => !it.especial.GetValueOrDefault() && !string.IsNullOrEmpty(it.articulo.grupoID)).Select(it => it.articulo.grupo).Distinct();
            var grupsID = new List<string>();
            foreach (var iGrupo in grupos)
            {
                if (iGrupo != null)
                {
                    // The cast to UnitOfWorkEF is what exposes GrupoRepo. Every id it returns for
                    // the group is added, so a promotion row naming any of those ids matches the
                    // line.
                    var grupoJerarq = ((UnitOfWorkEF)UOW).GrupoRepo.GetJerarqIds(iGrupo);
                    grupsID.AddRange(grupoJerarq);
                }
            }
            // Two document groups can return overlapping id lists, so duplicates are removed
            // before the Contains checks.
            grupsID = grupsID.Distinct().ToList();

            var promosALasQAplicaTodosElMismoArt = promosVigentes.SelectMany(pvg => pvg.ArtsPromoResults
                                                      , (pvg, artp) => new
                                                       {
                                                           pvg,
                                                           artp
                                                       })
                                    .Where(a => a.artp.TodosLosArts())
                                    .Select(a => a.pvg.id);

            // Este where selecciona las que pueden ser válidas pero todavía
            // falta descartar algunas.
            var ids = promosVigentes.SelectMany(pvg => pvg.ArtsPromoResults
                                                      , (pvg, artp) => new
                                                      {
                                                          pvg,
                                                          artp
                                                      })
                                    .Where(a => artsID.Contains(a.artp.articuloID)
                                                | marcsID.Contains(a.artp.marcaID)
                                                | linesID.Contains(a.artp.lineaID)
                                                | listasdeprecioDocumentoID.Contains(a.artp.listprecioID)
                                                | grupsID.Contains(a.artp.grupoID)
                                    )
                                    .Select(a => a.pvg.id)
                                    .Union(promosALasQAplicaTodosElMismoArt)
                                    .Distinct();

            // The id filter uses the non-short-circuit |, so all five Contains checks run for
            // every row. Because the ids are distinct, the Join yields each matching promotion
            // once and keeps the order of promosVigentes.
            var promosVal = promosVigentes.Join(ids
                    , p => p.id
                    , promoIDfiltr => promoIDfiltr
                    , (p, promoIDfiltr) => p).ToList();

            var promosValidas = new List<PromocionResult>();
            foreach (PromocionResult posibleP in promosVal)
            {
                // Each candidate is fully re-evaluated here. The check writes CondicionDefinitiva
                // and VrVeneficioDefinitivo onto the promotion object, and callers later sort and
                // sum by those values.
                if (EsValidaPromocionParaDoc(posibleP, itUnico))
                {
                    promosValidas.Add(posibleP);
                }
            }

            return promosValidas;
        }

        /// <summary>
        /// A caller that already holds promosVigentes skips the repository read. Otherwise
        /// promotions are read for doc.fecha and the hour from GetHoraValida.
        /// </summary>
        public List<PromocionResult> GetPromocionesValidasParaDoc(itart itUnico = null, List<PromocionResult> promosVigentes = null)
        {
            var doc = Documento;
            var horaValida = GetHoraValida();

            // lee promos
            if (promosVigentes == null)
            {
                promosVigentes = ((UnitOfWorkEF)UOW).PromocionRepo.GetPromocionesVigentes(doc.fecha, horaValida);
            }

            return GetCommonInternalPromocionesValidasParaDoc(promosVigentes, itUnico);
        }


        /// <summary>
        /// Only the repository read is awaited. The filtering afterwards runs synchronously through
        /// the same common method.
        /// </summary>
        public async Task<List<PromocionResult>> GetPromocionesValidasParaDocAsync(itart itUnico = null, List<PromocionResult> promosVigentes = null)
        {
            var doc = Documento;
            var horaValida = GetHoraValida();

            // lee promos
            if (promosVigentes == null)
            {
                promosVigentes = await ((UnitOfWorkEF)UOW).PromocionRepo.GetPromocionesVigentesAsync(doc.fecha, horaValida);
            }

            return GetCommonInternalPromocionesValidasParaDoc(promosVigentes, itUnico);
        }

        /// <summary>
        /// Yields one item unless it equals default(T): null for references, 0 for numbers. An
        /// empty string is therefore still yielded.
        /// </summary>
        private IEnumerable<T> CreateEnumerable<T>(T item)
        {
            return Enumerable.Repeat(item, !Equals(item, default(T)) ? 1 : 0);
        }

        /// <summary>
        /// The filter is lazy, so each promotion's CondicionDefinitiva is read at enumeration time.
        /// When that condition requires all promo articles, the quantity on the sale line is also
        /// checked. A promotion without a chosen condition passes false.
        /// </summary>
        public IEnumerable<PromocionResult> GetPromosValidasParaArt(articulo art, itart it, IEnumerable<PromocionResult> promos)
        {
            return promos.Where(p =>
            {
                return EsValidaPromocionParaArticulo(p, art, it, p.CondicionDefinitiva?.ExigirTodosLosArstProms() ?? false);
            });
        }

        /// <summary>
        /// The highest VrVeneficioDefinitivo comes first, so taking the first element gives the
        /// largest benefit of that type.
        /// </summary>
        public IEnumerable<PromocionResult> GetPromosXTipoAcum(string tipo, bool acumulable, IEnumerable<PromocionResult> promos)
        {
            return promos.Where(p => p.tipobeneficio == tipo && p.acumulable == acumulable)
                    .OrderByDescending(p => p.VrVeneficioDefinitivo);
        }

        /// <summary>
        /// Same ordering as GetPromosXTipoAcum, without the acumulable filter.
        /// </summary>
        public IEnumerable<PromocionResult> GetPromosXTipo(string tipo, IEnumerable<PromocionResult> promos)
        {
            return promos.Where(p => p.tipobeneficio == tipo)
                    .OrderByDescending(p => p.VrVeneficioDefinitivo);
        }

        /// <summary>
        /// Significa que la promocion puede Aplicarse (fecha hora período), luego se verifica si tengo Artículos en mi documento que así lo indiquen
        /// </summary>
        /// <param name="promoc">PromocionResult</param>
        /// <param name="itunico">itart</param>
        /// <returns></returns>
        public bool EsValidaPromocionParaDoc(PromocionResult promoc, itart itunico = null)
        {
            //limpio ultimas condicionpromo que pudieron verificarse
            promoc.SEtCondicionDefinitiva(null);
            promoc.SetVrVeneficioDefinitivo(0);

            // These resets must happen before any condition is tested. Otherwise a condition and
            // benefit chosen on an earlier pass would survive an evaluation that now fails.
            LimpiarTotales(promoc);

            // A promotion without article rows can match no line, so it is rejected before its
            // conditions are checked.
            if (!promoc.ArtsPromoResults.Any())
            {
                return false;
            }

            // Discount conditions are checked first, and meeting any of them rejects the whole
            // promotion, even when a normal condition would also be met.
            foreach (var condiDesc in promoc.CondicionesOrdenadasXveneficio(EsConDescuento: true))
            {
                if (EsValidaCondicionPromoParaDoc(condiDesc, promoc.TotalesCondi, itunico))
                {
                    return false;
                }
            }

            // The first met condition in the order from CondicionesOrdenadasXveneficio wins. Its
            // vrveneficio becomes the promotion's benefit and it becomes the definitive condition.
            foreach (var condiprom in promoc.CondicionesOrdenadasXveneficio(EsConDescuento: false))
            {
                if (EsValidaCondicionPromoParaDoc(condiprom, promoc.TotalesCondi, itunico))
                {
                    promoc.SetVrVeneficioDefinitivo(condiprom.vrveneficio);
                    promoc.SEtCondicionDefinitiva(condiprom);
                    return true;
                }
            }

            //No encontro ni siquiera una condicion valida, es que la promocion esta caduca para este documento
            return false;
        }
        
        /// <summary>
        /// Significa que la promocion puede Aplicarse ().
        /// Se valida solo si el artículo cumple los requerimientos de la Promoción, entonces por definición solo vale para articulo en particular y no documento global
        /// Es porque cualquier línea o artículo de artsPromo o Exclusión lo haga valido (debeValidarCantidadEnItemVenta a false)
        /// </summary>
        /// <param name="promo">PromocionResult</param>
        /// <param name="art">articulo</param>
        /// <param name="it">itart</param>
        /// <param name="debeValidarCantidadEnItemVenta">bool</param>
        /// <returns></returns>
        public bool EsValidaPromocionParaArticulo(PromocionResult promo, articulo art, itart it, bool debeValidarCantidadEnItemVenta = false)
        {

            // Exclusions are tested before inclusion rows, so they take precedence. For example,
            // with an apply row for line L and an exclusion row for article X, an item of article
            // X in line L returns false.
            foreach (var Excl in promo.ArtsPromoResults.Where(artEx => artEx.excluir))
            {
                if (Excl.Validar(art, it, debeValidarCantidadEnItemVenta))
                {
                    return false;
                }
            }

            foreach (var aply in promo.ArtsPromoResults.Where(ar => !ar.excluir))
            {
                if (aply.Validar(art, it, debeValidarCantidadEnItemVenta))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Indica las veces que se cumple una condicion de promocion en el documento
        /// </summary>
        /// <returns></returns>
        public int ObtenerVecesCondicionPromo(CondicionPromoResult condiprom)
        {
            // Starts at 1. A condition with montomayoi set, or one that neither requires all promo
            // articles nor has an amount or quantity, counts as met once, and no limits are
            // applied to it.
            int cantidad = 1;

            if (!condiprom.montomayoi && (condiprom.ExigirTodosLosArstProms() || condiprom.HayMontoOCant()))
            {
                if (condiprom.ExigirTodosLosArstProms()) //cantidad por articulo
                {
                    bool primeravuelta = true;
                    // Each row contributes floor(document total / row cantidad), and the smallest
                    // of these is kept. For example, rows needing 2 of A and 3 of B, with 5 A and
                    // 7 B on the document, give floor(2.5)=2 and floor(2.33)=2, so the result is
                    // 2.
                    foreach (var artprom in condiprom.PromocionResult.ArtsPromoResults)
                    {
                        // A row with zero or negative cantidad sets the count back to 1 and stops
                        // the loop, discarding any minimum found so far.
                        if (artprom.cantidad <= 0)  //Evitar división por cero.
                        {
                            cantidad = 1;
                            break;
                        }

                        int cantidadEnestoy = 0;
                        if (condiprom.EsMontoValor())
                        {
                            // For value conditions the row's cantidad divides the value total of
                            // the matching lines instead of their quantity.
                            cantidadEnestoy = Convert.ToInt32(Math.Floor(GetVrTotalItsDoc(condiprom, artprom) / artprom.cantidad));
                        }
                        else
                        {
                            cantidadEnestoy = Convert.ToInt32(Math.Floor(GetCantTotalItsDoc(condiprom, artprom) / artprom.cantidad));
                        }

                        if (primeravuelta)
                        {
                            cantidad = cantidadEnestoy;
                            primeravuelta = false;
                        }
                        else if (cantidadEnestoy < cantidad)
                        {
                            cantidad = cantidadEnestoy;
                        }
                    }
                }
                else if (condiprom.HayMontoOCant()) //campo general
                {
                    if (condiprom.EsMontoValor())
                    {
                        // A general condition divides the document total by one threshold. For
                        // example, a total of 250 against a montovalor of 100 gives floor(2.5)=2.
                        cantidad = Convert.ToInt32(Math.Floor(GetVrTotalItsDoc(condiprom) / condiprom.montovalor));
                    }
                    else
                    {
                        cantidad = Convert.ToInt32(Math.Floor(GetCantTotalItsDoc(condiprom) / condiprom.montocant));
                    }
                }

                // Hay un cantidad limite inferior? -------------------------
                if (cantidad < condiprom.limitecadainf)
                {
                    // A count below limitecadainf becomes 0. The upper limit applies only when
                    // limitecada is positive; with limitecada 3 a count of 5 becomes 3.
                    cantidad = 0;
                }
                // Hay un cantidad limite superior? -------------------------
                else if (condiprom.limitecada > 0 && cantidad > condiprom.limitecada)
                {
                    cantidad = condiprom.limitecada;
                }
            }

            return cantidad;
        }
        /// <summary>
        /// Si no tiene el artículo en el doc regresas cero 
        /// </summary>
        /// <param name="condiprom"></param>
        /// <param name="artp"></param>
        /// <returns></returns>
        public decimal GetVrTotalItsDoc(CondicionPromoResult condiprom, ArtsPromoResult artp = null)
        {
            //Si existe el Total lo devuelve
            if (artp == null)
            {
                // Totals are cached per promotion, keyed by condition when no article row is given
                // and by article row otherwise. GetCantTotalItsDoc reads and writes these same
                // dictionaries, so an entry stored by one method is returned by the other for the
                // same key.
                if (condiprom.PromocionResult.TotalesCondi.ContainsKey(condiprom))
                {
                    return condiprom.PromocionResult.TotalesCondi[condiprom];
                }
            }
            else
            {
                if (condiprom.PromocionResult.TotalesArtp.ContainsKey(artp))
                {
                    return condiprom.PromocionResult.TotalesArtp[artp];
                }
            }

            //Si no existe lo crea y lo devuelve
            var vrTotalItmDoc = Itarts.Where(it => !it.especial.GetValueOrDefault()
                                                                    && !it.noaplicarpromos.GetValueOrDefault()
                                                                    && (!condiprom.soloartspromo
                                                                    || (artp != null
                                                                    ? artp.Validar(it.articulo, it, false)
                                                                    : EsValidaPromocionParaArticulo(condiprom.PromocionResult, it.articulo, it, false)))).Sum(it => it.vrtotal + it.vriva + it.vrico);

            //Se guarda los totales calculados
            if (artp == null)
            {
                // The computed sum counts lines that are not especial and not marked
                // noaplicarpromos. When soloartspromo is set, only lines matching artp, or the
                // promotion's article rules, count. Each line adds vrtotal + vriva + vrico; for
                // example, 100 + 19 + 0 gives 119.
                condiprom.PromocionResult.TotalesCondi.Add(condiprom, vrTotalItmDoc);
            }
            else
            {
                condiprom.PromocionResult.TotalesArtp.Add(artp, vrTotalItmDoc);
            }

            return vrTotalItmDoc;
        }

        /// <summary>
        /// Si no tiene el artículo en el doc regresas cero 
        /// </summary>
        /// <returns></returns>
        public decimal GetCantTotalItsDoc(CondicionPromoResult condiprom, ArtsPromoResult artp = null, itart itunico = null)
        {
            //Si existe el Total lo devuelve
            if (artp == null)
            {
                if (condiprom.PromocionResult.TotalesCondi.ContainsKey(condiprom))
                {
                    return condiprom.PromocionResult.TotalesCondi[condiprom];
                }
            }
            else
            {
                if (condiprom.PromocionResult.TotalesArtp.ContainsKey(artp))
                {
                    return condiprom.PromocionResult.TotalesArtp[artp];
                }
            }

            // Si no existe lo crea y lo devuelve
            decimal Cantidad = 0;
            // When itunico is given, its quantity is used as is, without the line filters. It is
            // still cached under the key, so later calls for that key return it.
            if (itunico == null)
            {
                // Grouping on a constant puts every matching line into one group to be summed.
                // When no line matches there is no group, and FirstOrDefault yields 0. With
                // paraembalaje, each quantity is first converted through
                // articuloRep.GetCantEmbalaje.
                Cantidad = Itarts
                    .Where(it => !it.especial.GetValueOrDefault()
                        && !it.noaplicarpromos.GetValueOrDefault()
                        && (!condiprom.soloartspromo
                        || (artp != null
                        ? artp.Validar(it.articulo, it, false)
                        : EsValidaPromocionParaArticulo(condiprom.PromocionResult, it.articulo, it, false))))
                    .GroupBy(it => "constant")
                    .Select(g => g.Sum(it => !condiprom.paraembalaje ? it.cantidad.Value
                                                    : articuloRep.GetCantEmbalaje(it.articulo, it.cantidad.Value)))
                    .FirstOrDefault();
            }
            else
            {
                Cantidad = itunico.cantidad.Value;
            }

            //Se guarda los totales calculados
            if (artp == null)
            {
                condiprom.PromocionResult.TotalesCondi.Add(condiprom, Cantidad);
            }
            else
            {
                condiprom.PromocionResult.TotalesArtp.Add(artp, Cantidad);
            }

            return Cantidad;
        }

        /// <summary>
        /// Replaces each promotion's condicionpromos with a fresh query filtered by its id, which
        /// runs one query per promotion.
        /// </summary>
        public void ActualizaPromos(IEnumerable<promocion> promos)
        {
            foreach (promocion p in promos)
            {
                p.condicionpromos = UOW.GetRepository<condicionpromo>().GetQuery(condp => condp.promocionID == p.id).ToList();
            }
        }
        #endregion

        #region Topes de descuento

        /// <summary>
        /// Marca un item como especial
        /// </summary>
        /// <param name="it">itart</param>
        public void SetEspecial(itart it)
        {
            // Lines marked especial are skipped by the promotion filters and by the discount cap
            // checks in this file.
            it.especial = true;
        }

        /// <summary>
        /// Indica si el parámetro de _pdto es válido para el usuario
        /// Es para lanzar el código que informa cuando se supera el tope de descuento permitido
        /// </summary>
        /// <param name="pdto">decimal</param>
        /// <param name="pdtoTecho">decimal?</param>
        /// <returns>bool</returns>
        public bool EsDescuentoValido(decimal pdto, decimal? pdtoTecho = null)
        {
            // The cap is checked only when the user is denied exceeding the maximum. A 100%
            // discount is exempt when ManejarDescuentos100ComoBonificados is set. Without a
            // pdtoTecho, PDtoMaxCliente is used, and a cap of 0 means no limit. With a cap of 15,
            // a discount of 20 throws; every other outcome returns true.
            if (DenegadoSuperarDtoMaximo && !(SalesCompanySett.ManejarDescuentos100ComoBonificados.Value && pdto == 100))
            {
                pdtoTecho = pdtoTecho ?? SalesCompanySett.PDtoMaxCliente.Value;
                if (pdtoTecho != 0 && pdto > pdtoTecho)
                {
                    throw new DescuentoMaximoSuperadoException($"El descuento no puede ser superior al {pdtoTecho}%");
                }
            }

            return true;
        }
       
        /// <summary>
        ///  Valida los topes de descuento manual de los items del documento
        /// </summary>
        /// <returns></returns>
        public async Task ValidarTopesDescuento()
        {
            try
            {
                // Blocks the PermiteCalcAgregadosTemp calculation while discounts may be
                // rewritten. The finally block sets it back to true even when processing fails.
                PermiteCalcAgregadosTemp = false;

                List<PromocionResult> PromosAplicablesAdoc = new List<PromocionResult>();
                // Promotions are re-evaluated here so that their VrVeneficioDefinitivo values
                // match the current document before they are summed as caps.
                PromosAplicablesAdoc = await GetPromocionesValidasParaDocAsync();
                await Task.Delay(0);
                // Accumulable and non-accumulable cap promotions are kept apart, because they
                // combine differently on each line.
                var promosTopeDctoManualValidas = GetPromosXTipoAcum(TipoPromocion.TopeDtoManual.Codigo, acumulable: true
                                                                , PromosAplicablesAdoc).ToList();
                var promosTopeDctoManuNOAcum = GetPromosXTipoAcum(TipoPromocion.TopeDtoManual.Codigo, acumulable: false
                                                                , PromosAplicablesAdoc).ToList();

                if (promosTopeDctoManualValidas.Any() || promosTopeDctoManuNOAcum.Any())
                {
                    // DenegadoSuperarDtoMaximo is refreshed only when some cap promotion applies.
                    // EsDescuentoValido reads the same flag.
                    DenegadoSuperarDtoMaximo = OC.CurrentUserIsMemberRoleDenied(RolesPermiso.SuperarDtoMaximoPermitido, false);
                    foreach (itart it in Itarts)
                    {
                        // Only lines not marked especial, with a nonzero manual discount, on a
                        // document whose class is in the sales group are checked.
                        if (!it.especial.GetValueOrDefault() && it.pdto != 0 && ClasesComprobante.GrupoVentas.Contains(InfoClaseDoc.Codigo))
                        {
                            decimal pdtoPromoTope = 0;

                            var promosTopeDctoManualValidasArt = GetPromosValidasParaArt(it.articulo, it, promosTopeDctoManualValidas).ToList();
                            // Every accumulable cap that matches the line adds its benefit.
                            foreach (var promosTopValList in promosTopeDctoManualValidasArt)
                            {
                                pdtoPromoTope += promosTopValList.VrVeneficioDefinitivo;
                            }

                            // Only the largest non-accumulable cap is added, thanks to the
                            // descending sort. For example, accumulable caps of 5 and 3 plus a
                            // best non-accumulable cap of 10 give a cap of 18.
                            var promosTopeDctoManuNOAcumArt = GetPromosValidasParaArt(it.articulo, it, promosTopeDctoManuNOAcum).FirstOrDefault();
                            if (promosTopeDctoManuNOAcumArt != null)
                            {
                                pdtoPromoTope += promosTopeDctoManuNOAcumArt.VrVeneficioDefinitivo;
                            }

                            // A line counts as over the limit when it exceeds either the promotion
                            // cap or PDtoMaxCliente. Only the promotion cap can trigger the change
                            // below, so a line over just the client maximum keeps its discount
                            // here.
                            bool sobrepasTopDescuento = it.pdto > pdtoPromoTope || it.pdto > SalesCompanySett.PDtoMaxCliente.Value;
                            if (sobrepasTopDescuento)
                            {
                                if (DenegadoSuperarDtoMaximo)
                                {
                                    if(SobreescribirDtomanualAlSuperarTope && it.pdto > pdtoPromoTope)
                                    {
                                        // The discount is cut back to the promotion cap only when the
                                        // user's role is denied, overwriting is enabled and the line is
                                        // above that cap, as in 021's DocVenta; otherwise the line is left unchanged.
                                        SetPdto(pdtoPromoTope, it, true);
                                    }
                                }
                            }
                        }
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // Any failure, including one from SetPdto, is rethrown wrapped with a fixed
                // message, and the original is kept as the inner exception.
                throw new ApplicationException("Error procesando topes de descuento", innerException: ex);
            }
            finally
            {
                PermiteCalcAgregadosTemp = true;
            }
        }
        #endregion

        #region Funciones adicionales

        /// <summary>
        /// Promotions apply only when PromocionesActivadas is set and the document is neither in a
        /// started or confirmed separation state nor flagged separacionconfirmada.
        /// </summary>
        private bool IsValidApplyPromos()
        {
            //si no están activadas, no aplicamos promociones
            if (!PromocionesActivadas)
            {
                return false;
            }

            //Cuando el documento está iniciado no se le aplican promociones
            if (Documento.estadofludoc == EstadosFludoc.SeparacionIniciada.Codigo ||
                Documento.estadofludoc == EstadosFludoc.SeparacionConfirmada.Codigo ||
                Documento.separacionconfirmada)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
