using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ERP.Entities;
using ERP.Integration.EntitiesTrack;
using Microsoft.EntityFrameworkCore;
using WooCommerceNET.WooCommerce.v3;

namespace ERP.Integration.WoocommerceSync
{
    public partial class artatributo_synchornizer
    {
        /// <summary>
        /// Creates locally the variant articles of a shop product from the combinations of its variation
        /// attributes (its caller fnDescargarArticulosVariantesDesdeWoocommerce runs it instead of reading the
        /// shop's variations): one article per
        /// combination of options, coded parent code + "-" + options (for example "CAM01-ROJO-M"), copied from the
        /// parent with the options appended to its detail; codes already present are skipped.
        /// </summary>
        private async Task fnCrearArtMaestroCombinacionLocal(Product prod)
        {
            var articulos = await UOW.ArticuloRepo.GetQuery().ToListAsync();
            var padre = articulos.FirstOrDefault(a => a.codigo == (prod.sku != "" ? prod.sku : Convert.ToString(prod.id)));
            if (padre == null || prod.attributes == null)
                return;

            var atributos = prod.attributes
                .Where(r => r.variation == true && r.options != null && r.options.Count > 0)
                .OrderBy(r => r.position ?? 0)
                .ToList();
            if (atributos.Count == 0)
                return;

            IEnumerable<List<string>> combinaciones = new[] { new List<string>() };
            foreach (var atributo in atributos)
                combinaciones = combinaciones.SelectMany(c => atributo.options.Select(o => c.Concat(new[] { o.Trim() }).ToList())).ToList();

            var nuevos = new List<articulo>();
            foreach (var combinacion in combinaciones)
            {
                string sku = padre.codigo + "-" + string.Join("-", combinacion.Select(o => o.ToUpper()));
                fnCrearArticuloVariante(articulos, sku, padre, string.Join(" ", combinacion).ToUpper(), nuevos);
            }

            if (nuevos.Count > 0)
                await UOW.ArticuloRepo.BatchDirectInsert(nuevos);
        }
    }
}
