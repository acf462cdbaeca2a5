using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using System.Linq.Expressions;
using ERP.Entities.Results;

namespace ERP.DAL
{
    /// <summary>Repository of the articles: search, prices of the price lists and packaging units.</summary>
    public partial class ArticuloRepositoryEF : RepositoryEF<articulo>, IArticuloRepository
    {
        public ArticuloRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        public Task<articulo> FirstOrDefaultAsync(Expression<Func<articulo, bool>> whereExpr)
        {
            return DbSet.FirstOrDefaultAsync(whereExpr);
        }

        /// <summary>The article with its accounting group loaded, or null.</summary>
        public articulo GetByIDWithIncludeGrupoCtas(string articuloID)
        {
            return IncludeIfMapped(IncludeIfMapped(DbSet.Where(a => a.id == articuloID), "grupoctas"), "articulobase").FirstOrDefault();
        }

        /// <summary>
        /// Sales price of the article in the price list: the price row in force today (for the
        /// presentation when it has one, for the largest quantity not above the one sold), with or
        /// without VAT. Zero when the list has no price for it.
        /// </summary>
        public decimal GetSalesPrice(string articuloID, bool precioConIVA, string listprecioID, presentacion presentacion, string vendedorID,
            decimal cantidadpres, string codigo)
        {
            DateTime hoy = DateTime.Today;
            int? presentacionID = presentacion?.id;
            var precios = DC.precio.AsNoTracking()
                .Where(p => p.articuloID == articuloID && p.listprecioID == listprecioID
                    && p.vigenciaInicial <= hoy && (p.vigenciaFinal >= hoy || p.vigenciaFinal == default(DateTime)))
                .ToList();
            var candidatos = precios.Where(p => p.presentacionID == presentacionID).ToList();
            if (candidatos.Count == 0)
                candidatos = precios.Where(p => p.presentacionID == null).ToList();
            var precio = candidatos
                .Where(p => (p.cantidad ?? 0) <= cantidadpres)
                .OrderByDescending(p => p.cantidad ?? 0)
                .FirstOrDefault() ?? candidatos.OrderBy(p => p.cantidad ?? 0).FirstOrDefault();
            if (precio == null)
                return 0m;
            return Convert.ToDecimal((object)(precioConIVA ? precio.valormiva ?? precio.valor : precio.valor) ?? 0m);
        }

        /// <summary>The sales price for a line whose presentation is given by name (itart.presentacion): the article's presentation of that name, or the article's own unit when it has none.</summary>
        public decimal GetSalesPrice(string articuloID, bool precioConIVA, string listprecioID, string presentacion, string vendedorID,
            decimal cantidadpres, string codigo)
        {
            presentacion pres = string.IsNullOrEmpty(presentacion) ? null
                : DC.presentacion.AsNoTracking().FirstOrDefault(p => p.articuloID == articuloID && p.nombrepres == presentacion);
            return GetSalesPrice(articuloID, precioConIVA, listprecioID, pres, vendedorID, cantidadpres, codigo);
        }

        /// <summary>The quantity expressed in packages: divided by the factor of the article's packaging presentation.</summary>
        public decimal GetCantEmbalaje(articulo articulo, decimal cantidad)
        {
            if (articulo == null)
                return cantidad;
            decimal factor = DC.presentacion.AsNoTracking()
                .Where(p => p.articuloID == articulo.id && p.esembalaje)
                .Select(p => p.factor).FirstOrDefault() ?? 0m;
            return factor > 0 ? cantidad / factor : cantidad;
        }

        /// <summary>Articles found by text, code or barcode for the sales app and the point of sale (procedure FindArticulo).</summary>
        public Task<List<FindArticulo_Result>> FindArticulo(string searchText, bool? employees = null, bool? isPosSale = null, string listpreCatID = null,
            bool? isMobile = null, string relatedArtID = null, bool? isArticulo = null, string listprecioID = null, bool? aplicarCodigoBarrasExc = null)
        {
            return DC.ExecuteProcedureAsync<FindArticulo_Result>("FindArticulo", ("searchText", searchText), ("employees", employees),
                ("isPosSale", isPosSale), ("listpreCatID", listpreCatID), ("isMobile", isMobile), ("relatedArtID", relatedArtID),
                ("isArticulo", isArticulo), ("listprecioID", listprecioID), ("aplicarCodigoBarrasExc", aplicarCodigoBarrasExc));
        }

        /// <summary>Ids of the articles of the given suppliers, brands, groups and lines (each filter only when given).</summary>
        public async Task<HashSet<string>> GetArticuloIdsByDimensions(IEnumerable<string> proveedorIds = null, IEnumerable<string> marcaIds = null,
            IEnumerable<string> grupoIds = null, IEnumerable<string> lineaIds = null)
        {
            IQueryable<articulo> query = DbSet.AsNoTracking().Where(a => !a.inactivo);
            var proveedores = proveedorIds?.ToList();
            var marcas = marcaIds?.ToList();
            var grupos = grupoIds?.ToList();
            var lineas = lineaIds?.ToList();
            if (proveedores != null && proveedores.Count > 0)
                query = query.Where(a => DC.provart.Any(pa => pa.articuloID == a.id && proveedores.Contains(pa.proveedorID)));
            if (marcas != null && marcas.Count > 0)
                query = query.Where(a => marcas.Contains(a.marcaID));
            if (grupos != null && grupos.Count > 0)
                query = query.Where(a => grupos.Contains(a.grupoID));
            if (lineas != null && lineas.Count > 0)
                query = query.Where(a => lineas.Contains(a.lineaID));
            return (await query.Select(a => a.id).ToListAsync()).ToHashSet();
        }

        /// <summary>Articles of a type (TiposArticulo code), only the active ones when soloVendibles, as ArticuloResult.</summary>
        public List<ERP.Entities.Results.Article.ArticuloResult> FindArticuloMetodo2Results(bool soloVendibles = true, string tipo = null)
        {
            IQueryable<articulo> query = DbSet.AsNoTracking();
            if (soloVendibles)
                query = query.Where(a => !a.inactivo);
            if (tipo != null)
                query = query.Where(a => a.tipo == tipo);
            return query.ProjectByName<articulo, ERP.Entities.Results.Article.ArticuloResult>().ToList();
        }
    }
}
