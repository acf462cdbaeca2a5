using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.DTO.Accounting;
using ERP.Entities.DTO.Payroll;
using ERP.Entities.DTO.Sales.Prices;
using ERP.Entities.Results;
using ERP.Entities.Results.Article;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.CRM;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.Integration.Vision;
using ERP.Entities.Results.Inventory;
using ERP.Entities.Results.Payroll;
using ERP.Entities.Results.Payroll.Taxes;
using ERP.Entities.Results.Sales.Route;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class PrecioRepositoryEF : RepositoryEF<precio>
    {
        public PrecioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The prices of the article (only those in force when asked).</summary>
        public List<precio> GetPreciosArtResults(string articuloID, object areadatosID, bool soloVigentes)
        {
            DateTime hoy = DateTime.Today;
            return DC.precio.Where(p => p.articuloID == articuloID && (!soloVigentes || (p.vigenciaInicial <= hoy && p.vigenciaFinal >= hoy))).ToList();
        }

        /// <summary>
        /// The stored prices of the articles (precio.articuloID among articulos) in the price lists (listprecioID among
        /// listas); a null filter takes them all. Each price is the tracked entity of this context (the price generation
        /// of 021 UtilModeloPrecios changes it and saves the context), with the article's description, VAT rate and
        /// consumption tax, the list's name and pricing model (as ModeloPrecioRepositoryEF.GetModelosResults gives it;
        /// null for a list without model) and the presentation's name and factor (1 for the base unit). The values of
        /// the proposal (costobase, vrprecioanterior, vrprecionuevo, tendencia, sel) are left to the generation.
        /// </summary>
        public List<PrecioDTO> GetPreciosDTOs(List<string> articulos = null, List<string> listas = null)
        {
            IQueryable<precio> query = DbSet;
            if (articulos != null)
                query = query.Where(p => articulos.Contains(p.articuloID));
            if (listas != null)
                query = query.Where(p => listas.Contains(p.listprecioID));

            var filas = (from p in query
                         join l in DC.listprecio on p.listprecioID equals l.codigo into listasJ
                         from l in listasJ.DefaultIfEmpty()
                         join pr in DC.presentacion on p.presentacionID equals (int?)pr.id into presJ
                         from pr in presJ.DefaultIfEmpty()
                         orderby p.articuloID, p.listprecioID, p.presentacionID, p.id
                         select new
                         {
                             precio = p,
                             nomarticulo = p.articulo.detalle,
                             piva = (decimal?)p.articulo.tariva.piva,
                             impoconsumo = (decimal?)p.articulo.impoconsumo,
                             nomlistprecio = l.nombre,
                             modeloprecioID = l.modeloprecioID,
                             presentacionID = (int?)pr.id,
                             nompresentacion = pr.nombrepres,
                             factor = pr.factor,
                         }).ToList();

            Dictionary<int, ModeloPrecioResult> modelos = new Dictionary<int, ModeloPrecioResult>();
            if (filas.Any(f => f.modeloprecioID != null))
                modelos = new ModeloPrecioRepositoryEF(DC).GetModelosResults().GroupBy(m => m.id).ToDictionary(g => g.Key, g => g.First());

            return filas.Select(f => new PrecioDTO
            {
                precio = f.precio,
                nomarticulo = f.nomarticulo,
                pivaarticulo = f.piva ?? 0m,
                impconsumoArticulo = f.impoconsumo ?? 0m,
                nomlistprecio = f.nomlistprecio,
                ModelPrecioResult = f.modeloprecioID != null && modelos.TryGetValue(f.modeloprecioID.Value, out var modelo) ? modelo : null,
                nompresentacion = f.nompresentacion,
                // the price of a presentation is for its factor of units (truncated, as the generation does); a
                // presentation without factor counts as one unit
                factorpres = f.presentacionID == null ? 1 : (int)(f.factor ?? 1m),
            }).ToList();
        }

        /// <summary>
        /// Price of the article in the list from the given price rows: the row for the
        /// presentation (or without one), for the largest quantity not above the one sold, in force
        /// today; when the article has none, the row of its base parent article
        /// (nombreEtiquetaArticuloBasePadre). With or without VAT, less the formula discount (percent).
        /// </summary>
        public decimal ObtenerPrecio(articulo articulo, IEnumerable<precio> precios, bool precioConIva, string listprecioID, string presentacion,
            decimal descuentoFormula = 0, string nombreEtiquetaArticuloBasePadre = null, decimal cantidadpres = 0)
        {
            if (articulo == null || precios == null)
                return 0m;
            int? presentacionID = GetPresentacionID(articulo.id, presentacion);
            var precio = SeleccionarPrecio(precios.Where(p => p.articuloID == articulo.id), listprecioID, presentacionID, cantidadpres)
                ?? (nombreEtiquetaArticuloBasePadre == null ? null
                    : SeleccionarPrecio(precios.Where(p => p.articuloID == nombreEtiquetaArticuloBasePadre), listprecioID, presentacionID, cantidadpres));
            if (precio == null)
                return 0m;
            decimal valor = (precioConIva ? precio.valormiva ?? precio.valor : precio.valor) ?? 0m;
            return descuentoFormula == 0 ? valor : valor * (1 - descuentoFormula / 100m);
        }

        /// <summary>Price of the article (by code) in the list, read from the database (see the overload above).</summary>
        public decimal ObtenerPrecio(string articuloID, bool precioConIva, string listprecioID, string presentacion, decimal cantidadpres,
            string articuloBasePadreID = null)
        {
            int? presentacionID = GetPresentacionID(articuloID, presentacion);
            var precios = DbSet.AsNoTracking()
                .Where(p => p.listprecioID == listprecioID && (p.articuloID == articuloID || (articuloBasePadreID != null && p.articuloID == articuloBasePadreID)))
                .ToList();
            var precio = SeleccionarPrecio(precios.Where(p => p.articuloID == articuloID), listprecioID, presentacionID, cantidadpres)
                ?? (articuloBasePadreID == null ? null : SeleccionarPrecio(precios.Where(p => p.articuloID == articuloBasePadreID), listprecioID, presentacionID, cantidadpres));
            if (precio == null)
                return 0m;
            return (precioConIva ? precio.valormiva ?? precio.valor : precio.valor) ?? 0m;
        }

        /// <summary>Id of the article's presentation of that name (itart.presentacion holds the name); null for the base unit.</summary>
        private int? GetPresentacionID(string articuloID, string presentacion)
        {
            if (string.IsNullOrEmpty(presentacion))
                return null;
            return DC.presentacion.AsNoTracking().Where(p => p.articuloID == articuloID && p.nombrepres == presentacion)
                .Select(p => (int?)p.id).FirstOrDefault();
        }

        private static precio SeleccionarPrecio(IEnumerable<precio> precios, string listprecioID, int? presentacionID, decimal cantidadpres)
        {
            DateTime hoy = DateTime.Today;
            var vigentes = precios.Where(p => p.listprecioID == listprecioID
                && p.vigenciaInicial <= hoy && (p.vigenciaFinal >= hoy || p.vigenciaFinal == default(DateTime))).ToList();
            var candidatos = vigentes.Where(p => p.presentacionID == presentacionID).ToList();
            if (candidatos.Count == 0)
                candidatos = vigentes.Where(p => p.presentacionID == null).ToList();
            return candidatos.Where(p => (p.cantidad ?? 0) <= cantidadpres).OrderByDescending(p => p.cantidad ?? 0).FirstOrDefault()
                ?? candidatos.OrderBy(p => p.cantidad ?? 0).FirstOrDefault();
        }
    }
}
