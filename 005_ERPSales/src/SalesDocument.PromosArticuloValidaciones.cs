/*
 * Part of SalesDocument that matches current promotions to item lines, works out free-unit
 * quantities for a promotion, keeps validation messages and reads the POS default quantity.
 * GetPromosForArticulo splits PromosVigentes into three groups and keeps the promotions valid for
 * one line, marking the document's promotion flags as it goes. GetArtsIdBonificados scans the
 * lines against each article rule of one promotion. Validation messages are kept in
 * InfoValidaciones as (key, object, text) entries and joined by MsjValidaciones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using Fennetix.Common.Core;
using Fennetix.Common.Core.Collections;
using Fennetix.Common.Core.InterfaceImplementations;
using Fennetix.Common.Core.Utils;
using Fennetix.Common.Core.Utils.Extensions;
using Fennetix.Common.Data.Core.Repositories;
using ERP.DAL.Helpers;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Integration.Core.DTOs.SellModDiscountRules;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using ERP.Entities.Results.Sales;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.DAL.Core.Interfaces;
using ERP.DAL.Core.Extensions;
using ERP.Constants;
using Fennetix.Common.Data.Core.Extensions;
using ERP.Entities.Results.Sales.Promotions;
using ERP.Entities.Results.Structure;

namespace ERP.Sales
{
    public partial class SalesDocument : DocumentBuilderItartBase
    {
        #region Promociones
        #region Metodos
            /// <summary>
            /// Returns the promotions that apply to the line, in a fixed order: accumulative
            /// discounts first, then non-accumulative discounts, then in-kind bonuses. Any failure
            /// is rethrown wrapped, with the original kept as the inner exception.
            /// </summary>
            public List<PromocionResult> GetPromosForArticulo(itart it)
            {
                List<PromocionResult> promos = new List<PromocionResult>();

                try
                {
                    // This early return still goes through the finally block, so
                    // PermiteCalcAgregadosTemp becomes true even when no promotions are loaded.
                    if (PromosVigentes == null)
                        return new List<PromocionResult>();

	                var promosVigentes = PromosVigentes;

	                // The three groups are built before the noaplicarpromos check, so a line that
	                // opts out still returns an empty list, but PromocionesAplicadas is left
	                // unchanged.
	                var promosAcumDesc = GetPromosXTipoAcum(TipoPromocion.Descuentos.Codigo, true, promosVigentes).ToList();
	                var promosAcumSinDesc = GetPromosXTipoAcum(TipoPromocion.Descuentos.Codigo, false, promosVigentes).ToList();
	                var promosSoloBonificacion = GetPromosXTipo(TipoPromocion.Especie.Codigo, promosVigentes).ToList();

	                // Si esta activado el parametro noaplicarpromos no se aplica ninguna promo
	                if (it.noaplicarpromos ?? false)
		                return promos;

	                var promAcumDescArts = GetPromosValidasParaArt(it.articulo, it, promosAcumDesc).ToList();
	                promos.AddRange(promAcumDescArts);

	                var promSinAcumDescArts = GetPromosValidasParaArt(it.articulo, it, promosAcumSinDesc).ToList();
	                promos.AddRange(promSinAcumDescArts);

	                var promsSoloBonificacionArts = GetPromosValidasParaArt(it.articulo, it, promosSoloBonificacion).ToList();
	                promos.AddRange(promsSoloBonificacionArts);

	                // Set only on the full path; both early returns skip it.
	                PromocionesAplicadas = true;
                }
                catch (Exception e)
                {
	                throw new Exception("Error aplicando promociones", e);
                }
                finally
                {
	                // Runs on every exit, whether by return or by exception.
	                PermiteCalcAgregadosTemp = true;
                }

				return promos;
            }

            public List<articulobase> GetVariantsForArticulo(itart it)
            {
                // Lists the article bases whose parent is the line's article base, read through
                // the repository query.
                return this.articulobaseRep.GetQuery(t => t.articulobasepadreID == it.articulo.articulobaseID).ToList();
            }

            /// <summary>
            /// Dependiendo de los artsPromos de una promoción, determina cuántos artsIdBonificados se le ha de entregar al cliente.
            /// </summary>
            /// <param name="filas">Lista de artículos donde se realiza el recorrido evaluando las condiciones del artsPromos</param>
            /// <returns>Retorna un diccionario donde la llave es el articuloID y el valor es la cantidad de artsIdBonificados que se le ha de entregar al cliente.</returns>
            public Dictionary<string, int> GetArtsIdBonificados(PromocionResult promo, IEnumerable<itart> filas)
            {
                // Each article ID appears at most once: the first article rule and line that
                // qualify fix its quantity, and later matches for the same article are ignored.
                var artsIdBonificados = new Dictionary<string, int>();

                foreach (var artspromo in promo.ArtsPromoResults)
                {
                    foreach (itart it in filas)
                    {
                        // esto en vez de hacerlo con un where hace el prop así: it.especial??false, esto es porque cuando en la línea de producto
                        //undive contablemente el prop llega null de first.
                        if (it.especial.HasValue)
                        {
                            // Special lines are skipped; a null especial counts as not special.
                            if (it.especial.Value)
                                continue;
                        }
                        //comparar si la cantidad de artspromo es menor o igual a cantidadpres del itart
                        decimal cantPromo = artspromo.cantidad;
                        decimal cantdpres = it.cantidadpres;
                        // The quantity is summed over every line with the same article ID, so an
                        // article split across several lines qualifies on its total.
                        IEnumerable<itart> resultArt = filas.Where(x => x.articuloID == it.articuloID);
                        if (resultArt.Count() > 1)
                            cantdpres = resultArt.Sum(x => x.cantidadpres);

                        //Evaluación del articulo
                        string strArticulo = null;
                        bool EvaluoArticulo = false;
                        // The article, line, group and brand filters act as an AND: once one of
                        // them fails, strArticulo stays null, because the later filters only set
                        // it when nothing was checked yet or everything so far matched.
                        if (artspromo.articuloID != null)
                        {
                            strArticulo = artspromo.articuloID == it.articuloID ? it.articuloID : null;
                            EvaluoArticulo = true;
                        }

                        //Evaluación de la linea
                        if (artspromo.lineaID != null)
                        {
                            if (artspromo.lineaID == it.articulo.lineaID)
                            {
                                if (!EvaluoArticulo || strArticulo != null)
                                    strArticulo = it.articuloID;
                            }
                            else strArticulo = null;
                            EvaluoArticulo = true;
                        }

                        //Evaluación de grupo
                        if (artspromo.grupoID != null)
                        {
                            // Only the article's own group and its direct parent group count here.
                            if (artspromo.grupoID == it.articulo.grupo.grupopadre || artspromo.grupoID == it.articulo.grupoID)
                            {
                                if (!EvaluoArticulo || strArticulo != null)
                                    strArticulo = it.articuloID;
                            }
                            else strArticulo = null;
                            EvaluoArticulo = true;
                        }
                        

                        //Evaluación de la marca

                        if (artspromo.marcaID != null)
                        {
                            if (artspromo.marcaID == it.articulo.marcaID)
                            {
                                if (!EvaluoArticulo || strArticulo != null)
                                    strArticulo = it.articuloID;
                            }
                            else strArticulo = null;
                            EvaluoArticulo = true;
                        }


                        //Si no se evaluo ninguna anterior 
                        if (!EvaluoArticulo) strArticulo = it.articuloID;

                        // Warehouse and price list are checked after the others and can still
                        // clear a match, but can never create one.
                        if (artspromo.bodegaID != null)
                        {
                            if (artspromo.bodegaID != it.bodegaID)
                                strArticulo = null;
                        }

                        if (artspromo.listprecioID != null)
                        {
                            if (artspromo.listprecioID != it.listprecioID)
                                strArticulo = null;
                        }

                            // Requires a nonzero rule quantity, which also avoids dividing by zero
                            // below.
                            if (cantdpres >= cantPromo && strArticulo != null && !artsIdBonificados.ContainsKey(it.articuloID)
                            && cantPromo != 0)
                            {
                            // Counts how many whole rule quantities fit into the line quantity,
                            // times the benefit value; for example 7 units against a rule of 3
                            // with vrveneficio 1 gives floor(2.33) × 1 = 2. The cast to int drops
                            // any fraction left after the multiplication.
                            decimal cantBonificado = decimal.Floor(cantdpres / cantPromo) * promo.CondicionDefinitiva.vrveneficio;

                            artsIdBonificados.Add(it.articuloID, (int)cantBonificado);
                        }
                    }
                }
                return artsIdBonificados;
            }


            #endregion
        #endregion

        #region OVERRIDED_METHODS
        private void AgregarOQuitarValidacion(object objeto)
        {
            // Removes every entry tied to this same object, whatever its key; == on object
            // compares references.
            InfoValidaciones.RemoveAll(t => t.Item2 == objeto);
        }

        private void AgregarOQuitarValidacion(string llave, object objeto, string descripcion)
        {
            // At most one entry is kept per key and object pair, since SingleOrDefault throws when
            // more than one entry matches.
            var yaSeAgrego = InfoValidaciones.SingleOrDefault(t => t.Item1 == llave && t.Item2 == objeto);
            if (yaSeAgrego != null)
                InfoValidaciones.Remove(yaSeAgrego);

            // An empty description only clears the pair's entry and adds nothing.
            if (!string.IsNullOrEmpty(descripcion))
                InfoValidaciones.Add(new Tuple<string, object, string>(llave, objeto, descripcion));
        }

        public string MsjValidaciones
        {
            get
            {
                var msj = string.Empty;
                foreach (var info in InfoValidaciones)
                {
                    // Each message is preceded by a line break, so a non-empty result starts with
                    // one; with no entries the result is empty.
                    msj += "\r\n" + info.Item3;
                }
                return msj;
            }
        }
        #endregion ZONE_OF_OVERRIDED_METHODS

        #region CANTIDAD

        public decimal ValorCantidadPorDefectoPOS()
        {
            // Throws when CantDefectoPOS has no value, because .Value is read directly on the
            // nullable.
            return ParametrosPOS.CantDefectoPOS.Value;
        }
        #endregion
    }
}
