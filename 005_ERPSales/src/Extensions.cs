/*
 * Extension methods that decide whether promotion records apply to sale lines. For an
 * article-scope record (artspromo) they tell whether it covers every article and whether a given
 * article and item line meet each of its filters. For a condition record (condicionpromo) they
 * tell whether any customer, document, payment, location or amount condition is set, and how the
 * amount conditions read. Null and empty strings both count as an unset ID throughout.
 */
using System;
using System.Linq;
using ERP.Core.Extensions;
using ERP.Entities;

namespace ERP.Sales
{
    internal static class ExtensionsArtspromo
    {
        private static bool EsNull(string str)
        {
            return string.IsNullOrEmpty(str);
        }
        /// <summary>
        /// Si no se define Artículo <br></br>
        ///	Linea, grupo, marca, provee, bodega y articulo va null <br></br>
        /// 
        /// Si solo se define articulo, y no hay articspromo no pide array artículos <br></br>
        /// 
        /// Si se define articulo y hay articspromo pide array articulos<br></br>
        /// 
        /// Si pide array y hay por lo menos una sola especificación se define <br></br>
        /// 
        /// Si solo pide array entonces no tiene especificaciones
        /// </summary>
        public static bool TodosLosArts(this artspromo artspromo)
        {
            // The result is cached on the record itself: it is rebuilt only while
            // debeReconstruirTodosArts is true, and that flag is cleared here, so later changes to
            // the IDs are seen only after the flag is set back to true.
            if (artspromo.debeReconstruirTodosArts)
            {
                artspromo.debeReconstruirTodosArts = false;
                // Starts as true, and any one of the six filters being set (warehouse included)
                // turns it false; for example, a record with only marcaID set gives false.
                artspromo._TodosLosArts = true;
                if (!EsNull(artspromo.lineaID))
                    artspromo._TodosLosArts = false;
                if (!EsNull(artspromo.grupoID))
                    artspromo._TodosLosArts = false;
                if (!EsNull(artspromo.marcaID))
                    artspromo._TodosLosArts = false;
                if (!EsNull(artspromo.articuloID))
                    artspromo._TodosLosArts = false;
                if (!EsNull(artspromo.proveedorID))
                    artspromo._TodosLosArts = false;
                if (!EsNull(artspromo.bodegaID))
                    artspromo._TodosLosArts = false;
            }
            return artspromo._TodosLosArts;
        }

        /// <summary>
        /// Valida si el articulo actual cuenta las condiciones dadas por el registro actual de ArtsPromo
        /// </summary>
        public static bool Validar(this artspromo artprom, articulo art, itart it)
        {
            // Every filter that is set must match and the first mismatch returns false; filters
            // that are unset let any article through.
            if (!EsNull(artprom.articuloID))
                if (art.codigo != artprom.articuloID) return false;
            // This check runs even when the variant is unset: a null on one side and a value on
            // the other fails, while two nulls match.
            if (artprom.articulobasevarianteID != it.articulobasevarianteID)
                return false;
            // The group passes on an exact match or when the article's group appears in the
            // promotion group's JerarqIds, so artprom.grupo must be loaded whenever grupoID is
            // set.
            if (!EsNull(artprom.grupoID))
                if (art.grupoID != artprom.grupoID && !artprom.grupo.JerarqIds.Contains(art.grupoID))
                    return false;
            if (!EsNull(artprom.lineaID))
                if (art.lineaID != artprom.lineaID)
                    return false;
            if (!EsNull(artprom.marcaID))
                if (art.marcaID != artprom.marcaID)
                    return false;
            // Passes when any supplier link of the article names the promotion's supplier.
            if (!EsNull(artprom.proveedorID))
                if (!art.provarts.Any(p => p.proveedorID == artprom.proveedorID))
                    return false;
            // The warehouse is read from the item line rather than the article, so one article can
            // pass on one line and fail on another.
            if (!EsNull(artprom.bodegaID))
                if (artprom.bodegaID != it.bodegaID)
                    return false;

            return true;
        }
    }

    internal static class ExtensionsCondicionpromo
    {
        private static bool debeReconstruirHayCondiciones = true;
        private static bool _HayCondiciones = false;

        private static bool EsNull(string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool HayCondiciones(this condicionpromo condiprom)
        {
            // Returns true when at least one flag or ID is set, when antiguedadcli is positive, or
            // when there is a positive amount or quantity; each check can only turn the result on.
            if (debeReconstruirHayCondiciones)
            {
                _HayCondiciones = false;
                if (condiprom.empleados)
                    _HayCondiciones = true;
                if (condiprom.tarjetahabientes)
                    _HayCondiciones = true;
                if (condiprom.cumpleanoscli)
                    _HayCondiciones = true;
                if (!EsNull(condiprom.clienteID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.grupoterID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.vendedorID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.tipodocID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.tipodocgrupoID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.fpagoID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.ciudadID))
                    _HayCondiciones = true;
                if (!EsNull(condiprom.dptoID))
                    _HayCondiciones = true;
                if (condiprom.antiguedadcli > 0)
                    _HayCondiciones = true;
                if (condiprom.HayMontoOCant())
                    _HayCondiciones = true;
            }
            return _HayCondiciones;
        }

        public static bool HayLocalizacion(this condicionpromo condiprom)
        {
            return !EsNull(condiprom.ciudadID) | !EsNull(condiprom.dptoID);
        }

        public static bool HayMontoOCant(this condicionpromo condipromo)
        {
            // Only strictly positive values count, so zero or negative amounts mean there is no
            // amount condition.
            return condipromo.montovalor > 0 | condipromo.montocant > 0;
        }

        public static bool EsMontoValor(this condicionpromo condiprom)
        {
            // Unlike HayMontoOCant, any nonzero value counts here, negative included, and a zero
            // montovalor returns false even when montocant is set.
            return condiprom.montovalor != 0;
        }

        public static bool ExigirTodosLosArstProms(this condicionpromo condiprom)
        {
            // Both exigirtodos and soloartspromo must be set; either one alone returns false.
            return condiprom.exigirtodos && condiprom.soloartspromo;
        }
    }
    internal static class ExtensionsPromocion
    {
        private static void LimpiarTotales(this promocion promocion)
        {

        }
    }
}
